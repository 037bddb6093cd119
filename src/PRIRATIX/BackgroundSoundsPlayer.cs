/*
 * Ticks the set of active background playlists every frame. Callers switch playlists on and off
 * with the Add and Remove methods, and Update passes the frame on to each active playlist, which
 * runs its own timers. The Container property loads the playlist asset from Resources on first
 * use, caches it, and logs an error while it is missing.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIRATIX;
using Adv;

namespace PRIRATIX
{
public class BackgroundSoundsPlayer : MonoBehaviour {
	
	BackgroundPlaylistsContainer _Container;

	[SerializeField, HideInInspector]
	List<BackgroundPlayList> PlayListsToPlay = new List<BackgroundPlayList>();

	public BackgroundPlaylistsContainer Container
	{
		get
		{
			if (!_Container)
			{
				_Container = Resources.Load<BackgroundPlaylistsContainer>("Sound/Playlists Container");
			}
			if (!_Container)
			{
				Debug.LogError("Cann't find Playlists Container. Search in: Resources/Sound/Playlists Container");
			}
			return _Container;
		}
	}

	public bool IsPlayListOn(BackgroundPlayList pl)
	{
		return PlayListsToPlay.Contains(pl);
	}

	public void AddPlayListOn(BackgroundPlayList pl)
	{
		PlayListsToPlay.Add(pl);
	}
	public void RemovePlayListOn(BackgroundPlayList pl)
	{
		PlayListsToPlay.Remove(pl);
	}

	
	void Update ()
    {
        // Changing PlayListsToPlay from inside a playlist's Update would modify the list during
        // this foreach, and that throws.
        foreach (BackgroundPlayList pl in PlayListsToPlay)
        {
            pl.Update();
        }

	}

}

}
