/*
 * Drives a MoviePlayer on the same GameObject. Start may switch the quality level (restored in
 * OnDestroy), copies music volume and mute from SoundManager, opens "Mobile/<VideoPath>.mp4" from
 * StreamingAssets and may start playback, with or without a delay. Play, Pause and Stop keep the
 * IsPlay and IsPause flags used by the focus handler, the player-event handler and the end check,
 * and they do nothing until initialized. WaitForVideoEnd polls every frame until playback
 * finishes, stops it, then calls the given delegate or, if none, OnVideoEnd. The inventory effect
 * is off while this component is enabled.
 */
using UnityEngine;
using System.Collections;
using RenderHeads.Media.AVProVideo;

namespace PRIRATIX
{
	public class Video : MonoBehaviour
	{
		public bool PlayOnStart = false;
		/// <summary>
		/// Seconds passed to the cursor hide timer. Zero or less disables cursor handling here.
		/// </summary>
		public float cursorHideTimer = 2.0f;
		public float StartDelayInSeconds = 0.0f;
		public bool HideWhenNotPlaying = false;
		private MoviePlayer mPlayer;
		public string VideoPath;
		/// <summary>
		/// -1 keeps the current quality level. Any index of 0 or more is applied for this video's
		/// lifetime.
		/// </summary>
		public int SetQualityLevel = -1;
		public bool keepAspect=true;
		
		/// <summary>
		/// True only once the video has been opened, or when auto-open is on. Play, Pause, Stop and
		/// the end check depend on it.
		/// </summary>
		private bool initialized;
		/// <summary>
		/// True during a start delay, so the end check cannot treat the not-yet-started video as
		/// finished.
		/// </summary>
		private bool WaitStart;
		private bool IsPlay;
		private bool IsPause;

		private int QualitySaved;

		public delegate void VideoEndHandler();
		public event VideoEndHandler OnVideoEnd;

		void OnEnable()
		{
			gzApplication.OnGameFocused += OnGameFocused;
			InventoryEffect.SetEffectActive(false);
		}

		void OnDisable()
		{
			gzApplication.OnGameFocused -= OnGameFocused;
			InventoryEffect.SetEffectActive(true);
		}

		void Start ()
		{	
			if(SetQualityLevel >= 0)
			{
				QualitySaved = QualitySettings.GetQualityLevel();
				// An out-of-range index is logged and not applied, but QualitySaved is still
				// restored in OnDestroy.
				if(SetQualityLevel < QualitySettings.names.Length)
					QualitySettings.SetQualityLevel(SetQualityLevel);
				else
					Debug.LogError(name + ": SetQualityLevel value error!!");
			}

			// With an empty VideoPath, initialized stays false and Play does nothing.
			if(!string.IsNullOrEmpty(VideoPath))
			{
				mPlayer = gameObject.GetComponent<MoviePlayer>();
				// Without a MoviePlayer, the method returns before PlayOnStart is handled.
				if(mPlayer == null)
				{
					initialized = false;
					return;
				}
				
				if(SingletonMB<SoundManager>.Instance)
				{
					mPlayer.m_Volume = SingletonMB<SoundManager>.Instance.GetMusicVolume();
					mPlayer.m_Muted = !(SingletonMB<SoundManager>.Instance.IsMusicOn());
				}
				
				// For example, VideoPath "intro" gives "Mobile/intro.mp4", relative to
				// StreamingAssets.
				mPlayer.m_VideoPath = "Mobile/" + VideoPath + ".mp4";
				if(keepAspect)
					mPlayer.GetTexture()._scaleMode=ScaleMode.ScaleToFit;
				else
					mPlayer.GetTexture()._scaleMode=ScaleMode.StretchToFill;

				
				if(HideWhenNotPlaying)
					mPlayer.GetTexture().gameObject.SetActive(false);

				// The file is opened without autoplay. Playback begins in Play or on ReadyToPlay
				// if Play was already requested.
				if(!mPlayer.m_AutoOpen)
					initialized = mPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder, mPlayer.m_VideoPath, false);
				else
					initialized = true;
				
				if(!initialized)
					return;
				
				mPlayer.Events.AddListener(OnMediaPlayerEvent);
			}

			if(PlayOnStart)
			{
				if(StartDelayInSeconds > 0.0f)
				{
					StartCoroutine(DelayedPlay(StartDelayInSeconds));
				}
				else
				{
					Play();
				}
			}
		}

		public void OnMediaPlayerEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
		{
			switch (et)
			{
				case MediaPlayerEvent.EventType.ReadyToPlay:
					// Covers a Play call made before the media could play: IsPlay was set anyway,
					// so playback starts here.
					if(IsPlay)
					{
						if(cursorHideTimer > 0.0f && SingletonMB<PlayerCursor>.Instance)
						{
							SingletonMB<PlayerCursor>.Instance.SetHideTimer(cursorHideTimer);
						}
						mPlayer.Play();
					}
					break;
				case MediaPlayerEvent.EventType.Started:
					break;
				// A texture hidden by HideWhenNotPlaying is shown once the first frame exists.
				case MediaPlayerEvent.EventType.FirstFrameReady:
					if(IsPlay)
					{
						if(HideWhenNotPlaying)
							mPlayer.GetTexture().gameObject.SetActive(true);
					}
					break;
			}
		}

		void OnDestroy()
		{
			if(SetQualityLevel >= 0)
				QualitySettings.SetQualityLevel(QualitySaved);

			if(mPlayer)
			{
				mPlayer.Destroy();
			}
		}

		void OnGameFocused(bool bFocus)
		{
			// Losing focus pauses only active playback. Regaining focus resumes only a paused
			// video, so a stopped video stays stopped.
			if(!bFocus && IsPlay)
				Pause();
			else if (bFocus && IsPause)
				Play();
		}

		IEnumerator DelayedPlay(float delayInSeconds)
	    {
			WaitStart = true;
	        yield return new WaitForSeconds(delayInSeconds);
			Play();
			WaitStart = false;
	    }

		public void Play()
		{
			if(initialized)
			{
				if(mPlayer.Control != null)
				{
					if(mPlayer.Control.CanPlay())
					{
						if(HideWhenNotPlaying)
							mPlayer.GetTexture().gameObject.SetActive(true);

						if(cursorHideTimer > 0.0f && SingletonMB<PlayerCursor>.Instance)
						{
							SingletonMB<PlayerCursor>.Instance.SetHideTimer(cursorHideTimer);
						}
						
						mPlayer.Play();
					}
				}
				
				// Set even when Control is null or cannot play yet, so the ReadyToPlay handler can
				// start playback later.
				IsPlay = true;
				IsPause = false;
			}
		}

		public void Pause()
		{
			if(initialized)
			{
				mPlayer.Pause();
				IsPlay = false;
				IsPause = true;
			}
		}

		public void Stop()
		{
			if(initialized)
			{
				if(cursorHideTimer > 0.0f	&& SingletonMB<PlayerCursor>.Instance)
				{
					// Resets the cursor hide timer that Play set.
					SingletonMB<PlayerCursor>.Instance.SetHideTimer(0.0f);
				}

				mPlayer.Stop();
				IsPlay = false;
				IsPause = false;

				if(HideWhenNotPlaying)
					mPlayer.GetTexture().gameObject.SetActive(false);
			}
		}
		
		
		/// <summary>
		/// WaitForVideoEnd and then invoke sender delegate (на нем обрабатывается сам факт окончания проигрывания ролика)
		/// </summary>
		/// <returns>Coroutine.</returns>
		/// <param name="dlg">delegate on Video finish</param>
		public Coroutine WaitForVideoEnd(VideoEndHandler dlg = null)
		{
			return StartCoroutine(CheckVideoEnd(dlg));
		}

		IEnumerator CheckVideoEnd(VideoEndHandler dlg)
		{
			// Waits one frame before checking. When not initialized, the callback fires right
			// after that frame.
			yield return null;

			if(initialized)
			{
				while(true)
				{
					// Ends only when playback was requested, has finished and is not waiting on a
					// start delay.
					if(mPlayer.Control != null &&
					   mPlayer.Control.CanPlay() &&
					   IsPlay &&
					   mPlayer.Control.IsFinished() &&
						!WaitStart)
					{
						Stop();
						break;
					}
					else
					{
						yield return null;
					}
				}
			}
			
			// A passed delegate replaces the OnVideoEnd event; only one of them is called.
			if(dlg != null)
			{
				dlg();
			}
			else if(OnVideoEnd != null)
			{
				OnVideoEnd();
			}
		}
	}
}
