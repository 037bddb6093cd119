/*
 * Holds a list of songs and picks the next one to play. GetNextTrack returns the first song the
 * first time the profile meets this playlist when ForceFirstTimeSong is set, and records that in
 * Profile. Otherwise it returns a random song other than the last one picked. CurrentTrack exposes
 * the last pick. BackgroundMusic.Play stops all music before it starts its own clip.
 */
using UnityEngine;
using System.Collections.Generic;
using Adv;
using PRIRATIX;

namespace PRIRATIX
{
[CreateAssetMenu(menuName = "Sound/Music PlayList")]
public class MusicPlayList : ScriptableObject
{
    [System.Serializable]
    public class BackgroundMusic
    {
        public AudioClip Sound;
        public float Volume = 1f;

        /// <summary>
        /// Plays once without looping, so the clip ends by itself instead of repeating.
        /// </summary>
        public void Play()
        {
            SingletonMB<SoundManager>.Instance.StopAllMusics();
            SingletonMB<SoundManager>.Instance.PlayMusic(Sound, 0f, false, Volume);
        }
    }
	
	[Tooltip("Запоминать позицию и продолжать с нее же при возврате")]
	public bool RememberPosition;
	
	[Tooltip("Стартовать со случайной позиции каждый раз")]
	public bool RandomPosition;

    [Tooltip("При первом запуске этого плейлиста всегда будет проиграна первая мелодия")]
    public bool ForceFirstTimeSong = true;

    [Tooltip(" Список мелодий")]
    public List<BackgroundMusic> Songs = new List<BackgroundMusic>();

    /// <summary>
    /// -1 means nothing has been picked yet, and CurrentTrack then returns null. The field is not
    /// serialized, so it returns to -1 when the asset loads.
    /// </summary>
    protected int LastTrack = -1;

    public BackgroundMusic GetNextTrack()
    {
        if(Songs.Count == 0)
        {
            Debug.LogError("No songs in PlayList: " + name);
            return null;
        }

        // The flag is keyed by the asset name in the "MusicPlaylists" scope, and only its
        // existence is checked; the stored 1 is never read. Playlists with the same name share the
        // flag.
        if (ForceFirstTimeSong && !Profile.IsLocalVarExist(name, "MusicPlaylists"))
        {
            Profile.SaveLocalVar<int>(name, 1, "MusicPlaylists");
            LastTrack = 0;
            return Songs[0];
        }


        int random = 0;
        // Integer Random.Range excludes the maximum, so indices run from 0 to Count-1. Draws are
        // repeated until one differs from LastTrack. For example, with 3 songs and LastTrack = 1,
        // a draw of 1 is rejected and 0 or 2 is kept. With a single song the first draw is
        // accepted.
        while (true)
        {
            random = Random.Range(0, Songs.Count);
            if(Songs.Count < 2 || random != LastTrack)
            {
                break;
            }
        }

        LastTrack = random;
        
        return Songs[random];
    }

    public BackgroundMusic CurrentTrack
    {
        get
        {
            if(LastTrack < 0) return null;
            return Songs[LastTrack];
        }
    }
}

}
