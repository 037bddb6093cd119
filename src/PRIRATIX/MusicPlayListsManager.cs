/*
 * Picks and sequences background music. Awake subscribes to the SoundManager's music-end event and
 * to the level-activated event. When a level activates, its chapter is the part of its name before
 * the first underscore, and that chapter's playlist is switched in. Switching stops the current
 * music and starts a new track only when the playing song is not also in the new playlist, so
 * shared songs carry on. When a track ends while a playlist is set, the next track is picked one
 * frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PRIRATIX;

namespace PRIRATIX
{

public class MusicPlayListsManager : MonoBehaviour {

    protected MusicPlayList CurrentPlayList;

    /// <summary>
    /// Loaded from Resources on first access and cached. While the asset is missing, every access
    /// tries again and logs an error.
    /// </summary>
    protected MusicPlayListsContainer _AllPlaylists;
    protected MusicPlayListsContainer AllPlaylists
    {
        get
        {
            if (_AllPlaylists == null)
            {
                _AllPlaylists = Resources.Load<MusicPlayListsContainer>("Sound/Music Play Lists Container");
            }
            if (_AllPlaylists == null)
            {
                Debug.LogError("Cann't find Music Playlists Container. Search in: Resources/Sound/Music Play Lists Container");
            }
            return _AllPlaylists;
        }
    }

    protected void Awake()
    {
        // Both handlers are registered in Awake, so this component reacts only to music ends and
        // level activations that happen after it has woken.
        SingletonMB<SoundManager>.Instance.OnMusicEnd += new SoundManager.OnMusicEndHandler(Instance_OnMusicEnd);

        GameManager.OnLevelActivated += new GameManager.LevelHandler(GameManager_OnLevelStart);
    }

    void GameManager_OnLevelStart(RootObject level, bool bZoom)
    {
        // When the container is missing, the level keeps whatever music is already playing.
        if (!AllPlaylists) return;

        string chapter = GetLevelChapter(level.name);

        MusicPlayList mpl = AllPlaylists.GetChapterPlayList(chapter);
        if (mpl)
        {
            SetMusicPlayList(mpl);
        }
    }

    string GetLevelChapter(string name)
    {
        // For example, "Forest_02" gives "Forest". "Intro" and "_x" (underscore at index 0) both
        // give "Unknown", which matches only a Chapters entry named "Unknown".
        int under = name.IndexOf('_');
        if (under > 0)
        {
            return name.Substring(0, under);
        }
        return "Unknown";
    }

    /// <summary>
    /// The clip argument is not checked; any music end advances the playlist as long as
    /// CurrentPlayList is set.
    /// </summary>
    void Instance_OnMusicEnd(AudioClip clip)
    {
        //only the music we started
        if (CurrentPlayList)
        {
            StartCoroutine(OnMusicEndLate());
        }
    }

    /// <summary>
    /// Waits one frame so the next track starts outside the SoundManager's end-event callback.
    /// </summary>
    IEnumerator OnMusicEndLate()
    {
        yield return null;
        ChangeTrack(CurrentPlayList);
    }

    /// <summary>
    /// For example, if song A is playing and the new playlist also contains A, A keeps playing, and
    /// only CurrentPlayList changes, so the next track comes from the new list when A ends. In that
    /// case the new playlist's own LastTrack is left unchanged.
    /// </summary>
    public void SetMusicPlayList(MusicPlayList playList)
    {
        if (playList != CurrentPlayList)
        {
            if (NeedToChangeTrack(CurrentPlayList, playList))
            {
                SingletonMB<SoundManager>.Instance.StopAllMusics();

                ChangeTrack(playList);
            }
            CurrentPlayList = playList;
        }
    }

    void ChangeTrack(MusicPlayList playlist)
    {
        if (playlist == null)
         return;

        // Advances the playlist's LastTrack as well, so CurrentTrack then reports this song.
        MusicPlayList.BackgroundMusic bmt = playlist.GetNextTrack();
        if (bmt == null)
        {
            Debug.LogError("PlayList: " + playlist.name + " returned NULL track");
            return;
        }
        bmt.Play();
    }

    /// <summary>
    /// Songs are compared by AudioClip reference. Returns true when there is no current playlist or
    /// it has not picked a track yet.
    /// </summary>
    bool NeedToChangeTrack(MusicPlayList currentPlayList, MusicPlayList playList)
    {
        if (!currentPlayList || currentPlayList.CurrentTrack == null)
        {
            return true;
        }
        AudioClip sound = currentPlayList.CurrentTrack.Sound;
        foreach (MusicPlayList.BackgroundMusic bmt in playList.Songs)
        {
            if (bmt.Sound == sound) return false;

        }
        return true;
    }


    /// <summary>
    /// Forgets the playlist, so music ends no longer advance anything and the next SetMusicPlayList
    /// always starts a new track.
    /// </summary>
    public void ResetPlaylist()
    {
        CurrentPlayList = null;
        SingletonMB<SoundManager>.Instance.StopAllMusics();
    }
}

}
