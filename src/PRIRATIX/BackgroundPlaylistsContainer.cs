/*
 * An asset that lists background playlists; BackgroundSoundsPlayer loads it from Resources by a
 * fixed path.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIRATIX
{
[CreateAssetMenu(menuName = "Sound/Background PlayList Container")]
public class BackgroundPlaylistsContainer : ScriptableObject
{
    public List<BackgroundPlayList> PlayLists = new List<BackgroundPlayList>();
}

}
