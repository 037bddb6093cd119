/*
 * Keeps a set of ambient sounds, each replayed on its own random timer through the SoundManager
 * singleton. The owner calls Update once per frame. The first call after creation or Reset sets up
 * every entry's min and max wait from the Common, Middle and Rare seconds. After that, each call
 * counts every entry's timer down, plays the clip once the timer goes below zero, and draws a new
 * wait. The bInitialized flag is shared by all entries.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIRATIX;

namespace PRIRATIX
{
[CreateAssetMenu(menuName = "Sound/Background sound PlayList")]
public class BackgroundPlayList : ScriptableObject
{
    /// <summary>
    /// Chooses which of the playlist's interval settings an entry uses; Custom keeps the entry's
    /// own CustomMin and CustomMax.
    /// </summary>
    public enum PlayFrequency
    {
        Common,
        Middle,
        Rare,
        Custom
    };

    [System.Serializable]
    public class BackgroundSound
    {
        public AudioClip Sound;
        public bool Loop;
        public float Volume = 1f;

        public PlayFrequency Frequency = PlayFrequency.Middle;
        /// <summary>
        /// Seconds left before the next play. It starts at -1, so an entry that reaches Update
        /// without Initialize plays on its first frame.
        /// </summary>
        protected float time = -1;
        public float CustomMin = 10;
        public float CustomMax = 10;

        public void Update()
        {
            time -= Time.deltaTime;
            if (time < 0)
            {
                Play();
                RandomizeTime();
            }
        }

        /// <summary>
        /// Turns the chosen setting into a window of ±20%, then draws the first wait. For example,
        /// Middle = 30 gives 24 to 36 seconds. Custom, or a setting of zero or less, leaves timeout
        /// at -1, so CustomMin and CustomMax stay as they are.
        /// </summary>
        public void Initialize(float Common, float Moddle, float Rare)
        {
            float timeout = -1;
            switch (Frequency)
            {
                case PlayFrequency.Common:
                    timeout = Common;
                    break;
                case PlayFrequency.Middle:
                    timeout = Moddle;
                    break;
                case PlayFrequency.Rare:
                    timeout = Rare;
                    break;
                case PlayFrequency.Custom:
                    break;
            }

            if (timeout > 0)
            {
                CustomMin = timeout * 0.8f;
                CustomMax = timeout * 1.2f;
            }

            RandomizeTime();
        }

        void Play()
        {
            SingletonMB<SoundManager>.Instance.PlaySound(Sound, 0f, Loop, Volume);
        }

        void RandomizeTime()
        {
            // Float Random.Range includes both ends. With the defaults CustomMin = CustomMax = 10,
            // every wait is exactly 10 seconds.
            time = Random.Range(CustomMin, CustomMax);
        }
    }

    /// <summary>
    /// Not serialized, so it resets to false whenever the asset is loaded again.
    /// </summary>
    bool bInitialized = false;
    [EasyEditor.Inspector(group = "Frequency")]
    public int Common = 10;
    public int Middle = 30;
    public int Rare = 60;

    [EasyEditor.Inspector(group = "Sounds")]
    public List<BackgroundSound> Sounds = new List<BackgroundSound>();

    public void Update()
    {
        foreach (BackgroundSound sound in Sounds)
        {
            // Each entry is initialized just before its first tick in the same pass. The flag is
            // set only after the loop, so every entry gets this once.
            if (!bInitialized) sound.Initialize(Common, Middle, Rare);
            sound.Update();
        }
        bInitialized = true;
    }

    /// <summary>
    /// The next Update initializes every entry again, which draws fresh timers for all of them.
    /// </summary>
    public void Reset()
    {
        bInitialized = false;
    }
}

}
