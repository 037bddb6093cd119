/*
 * Lists the music playlists and maps chapter names to playlists. GetChapterPlayList is the lookup
 * used when a level starts.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIRATIX
{
[CreateAssetMenu(menuName = "Sound/Music PlayList Container")]
public class MusicPlayListsContainer : ScriptableObject
{
    [System.Serializable]
    public class ChapterPlaylist
    {
        public string Chapter;
        public MusicPlayList Playlist;
    }

    public List<MusicPlayList> PlayLists = new List<MusicPlayList>();
    public List<ChapterPlaylist> Chapters = new List<ChapterPlaylist>();

    /// <summary>
    /// Linear search with exact, case-sensitive string comparison. The first matching entry wins,
    /// and null means the chapter has no playlist.
    /// </summary>
    public MusicPlayList GetChapterPlayList(string chapter)
    {
        foreach (ChapterPlaylist cp in Chapters)
        {
            if (cp.Chapter == chapter) return cp.Playlist;
        }
        return null;
    }
}

}
