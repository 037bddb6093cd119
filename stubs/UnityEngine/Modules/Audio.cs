// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener): plays no sound. A playing source
// reports isPlaying until its clip's length has passed on the unscaled clock, or
// until stopped; a looping one plays until stopped. Volume, mute, time and pause are kept (a time set
// while stopped is where Play starts). Disabling the source stops it; enabling it plays its clip if
// playOnAwake.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        float m_Length = 1f;

        // A blank clip of one second (placeholder for art that has no file).
        public AudioClip() { }

        public float length { get { return m_Length; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f
            };
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;

        static AudioListener() { Engine.ResetStatics += () => { volume = 1f; }; }
    }

    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Pitch = 1f;
        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] bool m_Paused;
        [System.NonSerialized] float m_Start;        // clock value at which playback position 0 was (or would have been)
        [System.NonSerialized] float m_PausedAt;     // position when paused
        [System.NonSerialized] float m_Seek;         // position set while stopped, where the next Play starts

        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool ignoreListenerVolume;
        public bool playOnAwake = true;

        // Unity plays the clip when the source is enabled (also when it is created) if playOnAwake.
        void OnEnable()
        {
            if (playOnAwake && m_Clip != null) Play();
        }

        void OnDisable()
        {
            Stop();
        }

        static float Now { get { return Time.realtimeSinceStartup; } }

        float Length { get { return m_Clip != null ? m_Clip.length : 0f; } }

        float Position { get { return (Now - m_Start) * m_Pitch; } }

        public AudioClip clip
        {
            get { return m_Clip; }
            set { if (value != m_Clip) { m_Clip = value; m_Playing = false; m_Paused = false; } }
        }

        public bool isPlaying
        {
            get
            {
                if (this == null || !isActiveAndEnabled) return false;
                if (!m_Playing || m_Paused || m_Clip == null) return false;
                if (!loop && Position >= Length) { m_Playing = false; return false; }
                return true;
            }
        }

        // Playback position in seconds.
        public float time
        {
            get
            {
                if (m_Paused) return m_PausedAt;
                if (!isPlaying || Length <= 0f) return 0f;
                return loop ? Position % Length : Mathf.Min(Position, Length);
            }
            set
            {
                if (m_Paused) m_PausedAt = value;
                else if (!isPlaying) m_Seek = value;
                else m_Start = Now - value / (m_Pitch != 0f ? m_Pitch : 1f);
            }
        }

        // Resumes from the paused position after Pause; otherwise starts from the beginning.
        public void Play()
        {
            if (m_Paused) { UnPause(); return; }
            m_Start = Now - m_Seek / (m_Pitch != 0f ? m_Pitch : 1f);
            m_Seek = 0f;
            m_Playing = m_Clip != null;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            m_PausedAt = time;
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_Start = Now - m_PausedAt / (m_Pitch != 0f ? m_Pitch : 1f);
        }
    }
}
