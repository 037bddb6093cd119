// Stand-in for AVPro Video's MediaPlayer (Unity plug-in, not in the repo): decodes and shows nothing.
// An opened video reports itself ready on the next frame, plays for StandInDuration seconds of game
// time (one when not set), then reports itself finished, so cutscenes end. Events are raised from Update, as the plug-in does.
using System.Collections.Generic;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None,
    }

    public interface IMediaControl
    {
        bool CanPlay();
        bool IsFinished();
    }

    public class MediaPlayerEvent
    {
        public enum EventType
        {
            ReadyToPlay,
            Started,
            FirstFrameReady,
            FinishedPlaying,
        }

        private readonly List<System.Action<MediaPlayer, EventType, ErrorCode>> listeners =
            new List<System.Action<MediaPlayer, EventType, ErrorCode>>();

        public void AddListener(System.Action<MediaPlayer, EventType, ErrorCode> call)
        {
            listeners.Add(call);
        }

        internal void Invoke(MediaPlayer mp, EventType et, ErrorCode code)
        {
            foreach (var l in listeners.ToArray())
                l(mp, et, code);
        }
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation
        {
            RelativeToStreamingAssetsFolder,
        }

        public bool m_AutoOpen = true;
        public bool m_AutoStart = true;
        public float m_Volume = 1f;
        public bool m_Muted;
        public string m_VideoPath;

        // Stand-in only: this player's video length in seconds; negative plays one second.
        public float StandInDuration = -1f;

        private MediaPlayerEvent events;
        private StandInControl control;

        public MediaPlayerEvent Events
        {
            get
            {
                if (events == null)
                    events = new MediaPlayerEvent();
                return events;
            }
        }

        public IMediaControl Control { get { return control; } }

        // Stand-in only: whether the video is playing now.
        public bool StandInIsPlaying { get { return control != null && control.playing; } }

        protected void Start()
        {
            if (m_AutoOpen && !string.IsNullOrEmpty(m_VideoPath))
                OpenVideoFromFile(FileLocation.RelativeToStreamingAssetsFolder, m_VideoPath, m_AutoStart);
        }

        /// <summary>
        /// The location is ignored, and any non-empty path opens at once without reading a file,
        /// unlike AVPro, which loads the file and reports a load failure through Events.
        /// </summary>
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            control = new StandInControl { playRequested = autoPlay };
            return true;
        }

        public void Play()
        {
            if (control == null)
                return;
            if (control.ready)
                control.playing = !control.finished;
            else
                control.playRequested = true;
        }

        public void Pause()
        {
            if (control == null)
                return;
            control.playing = false;
            control.playRequested = false;
        }

        public void Stop()
        {
            Pause();
        }

        protected void Update()
        {
            var c = control;
            if (c == null)
                return;
            if (!c.ready)
            {
                c.ready = true;
                Events.Invoke(this, MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None);
                if (control != c)
                    return;
                if (c.playRequested && !c.playing)
                    Play();
                return;
            }
            if (!c.playing)
                return;
            if (!c.started)
            {
                c.started = true;
                Events.Invoke(this, MediaPlayerEvent.EventType.Started, ErrorCode.None);
                Events.Invoke(this, MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
                return;
            }
            c.position += Time.deltaTime;
            float duration = StandInDuration >= 0f ? StandInDuration : 1f;
            if (c.position >= duration)
            {
                c.playing = false;
                c.finished = true;
                Events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
            }
        }

        private class StandInControl : IMediaControl
        {
            public bool ready, playRequested, playing, started, finished;
            public float position;

            public bool CanPlay() { return ready; }
            public bool IsFinished() { return finished; }
        }
    }
}
