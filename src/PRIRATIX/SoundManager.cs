/*
 * Plays and tracks one-shot sounds and music on Unity AudioSources, keeping two lists of SoundInfo
 * entries that pair each source with its base volume and an optional owner object. Sound loudness
 * goes through the global AudioListener.volume. Music sources ignore the listener and are rescaled
 * every frame from their base volume and the music setting. Volume levels and on/off flags are
 * saved to and restored from Profile global variables. Finished entries are pruned by the
 * per-frame music update, by sound volume changes and by a once-per-second coroutine. The pause
 * flags stop all three from treating paused sources as finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace PRIRATIX {
	public class SoundManager : SingletonMB<SoundManager> 
	{
		public delegate void OnMusicEndHandler(AudioClip clip);
		/// <summary>
		/// Raised from UpdateMusics when a tracked music entry stops playing, passing its clip, or
		/// null if its source was destroyed; entries pruned by checkSounds do not raise it.
		/// </summary>
		public event OnMusicEndHandler OnMusicEnd;

		public const string MUSIC_VOLUME_VAR = "music_volume";
		public const string MUSIC_VOLUME_ON_VAR = "music_volume_on";
		public const string SOUND_VOLUME_VAR = "sound_volume";
		public const string SOUND_VOLUME_ON_VAR = "sound_volume_on";

		public List<SoundInfo> sounds = new List<SoundInfo> ();
		public List<SoundInfo> musics = new List<SoundInfo>();
		
		/// <summary>
		/// Effective music factor: music_volume when music is on, otherwise 0; every tracked music
		/// source is set to its base volume times this value.
		/// </summary>
		float current_music_volume = 1;
		float sound_volume = 1;
		float music_volume = 1;
		bool bSoundOn = true;
		bool bMusicOn = true;


		protected MusicPlayListsManager _MusicPlayList;
		public MusicPlayListsManager MusicPlayList
		{
			get { return _MusicPlayList; }
		}
		
		public AudioListener listener;
		bool bMusicPaused = false;
		bool bSoundPaused = false;
		
		/// <summary>
		/// Sources paused by PauseAllSounds, kept so that a later resume can start exactly these
		/// again.
		/// </summary>
		List<AudioSource> pausedSounds = new List<AudioSource>();

		void OnEnable( )
		{
			// Losing application focus pauses all audio and regaining it resumes, through
			// OnGameFocused.
			gzApplication.OnGameFocused += OnGameFocused;
		}

		void OnDisable( )
		{
			gzApplication.OnGameFocused -= OnGameFocused;
		}

		// Use this for initialization
		void Awake () 
		{
			// The pruning loop starts here and runs for the life of the component.
			StartCoroutine (checkSounds ());
			listener = gameObject.GetComponent<AudioListener> ();
			if (listener == null) 
			{
				listener = gameObject.AddComponent<AudioListener> ();
			}

			// Only the music volume key decides whether both levels are loaded; when it is missing
			// the defaults are written, so later runs take the load branch.
			if (Profile.IsGlobalVarExist (MUSIC_VOLUME_VAR, true)) 
			{
				music_volume = Profile.LoadGlobalVar<float> (MUSIC_VOLUME_VAR, true);
				sound_volume = Profile.LoadGlobalVar<float> (SOUND_VOLUME_VAR, true);
		
			} 
			else 
			{
				Profile.SaveGlobalVar <float> (SOUND_VOLUME_VAR, AudioListener.volume, true);
				Profile.SaveGlobalVar <float> (MUSIC_VOLUME_VAR, music_volume, true);
			}

			if (Profile.IsGlobalVarExist (MUSIC_VOLUME_ON_VAR, true)) 
			{
				bMusicOn = Profile.LoadGlobalVar <bool> (MUSIC_VOLUME_ON_VAR, true);
			}

			if (Profile.IsGlobalVarExist (SOUND_VOLUME_ON_VAR, true)) 
			{
				bSoundOn = Profile.LoadGlobalVar <bool> (SOUND_VOLUME_ON_VAR, true);
			}
			
			// A switched-off channel keeps its stored level and is only silenced, so switching it
			// back on restores the previous volume.
			current_music_volume = bMusicOn?music_volume:0f;
			AudioListener.volume = bSoundOn?sound_volume:0f;

			_MusicPlayList = gameObject.AddComponent<MusicPlayListsManager>();
		}

		void OnGameFocused( bool bFocus )
		{
			PauseAll( !bFocus );
		}

		public AudioSource PlaySound( AudioSource data, float delayBySeconds = 0, bool loop = false, float volume = 1, GameObject obj = null)
		{
			if (data == null) {
				
				Debug.LogError ("PlaySound AudioSource data is null");
				return null;
				
			}
			
			// A delayed call returns null at once; the source is started later through this same
			// method with zero delay.
			if (delayBySeconds > 0) {
				
				new SoundPlayWithDelay ().Play (data, delayBySeconds, loop, volume); 
				return null;
			}
			
			SoundInfo s = new SoundInfo ();
			// Sound base volume already includes the per-call factor, so UpdateSounds keeps it.
			s.base_volume = data.volume * volume;
			s.audio_source = data;
			s.game_object = obj;
			data.volume = s.base_volume;
			data.loop = loop;
			
			data.Play ();
			// Tracking the entry lets volume changes and the pruning coroutine see it; once it
			// stops, Desroy releases it.
			sounds.Add (s);

			return data;
		}

		public AudioSource PlaySound( string path, int delayBySeconds = 0, bool loop = false, float volume = 1) 
		{
			AudioClip clip = Resources.Load<AudioClip> (path);
			return PlaySound (clip, delayBySeconds, loop, volume);
		}
		
		/// <summary>
		/// Each call adds a new AudioSource to the manager's own object, so SoundInfo.Desroy
		/// destroys that component when the sound ends; with a delay the component is created now
		/// and played later.
		/// </summary>
		public AudioSource PlaySound( AudioClip data, float delayBySeconds = 0, bool loop = false, float volume = 1) 
		{
			AudioSource audio = gameObject.AddComponent<AudioSource> ();
			audio.clip = data;
			return PlaySound (audio, delayBySeconds, loop, volume);
		}

		public AudioSource PlayMusic( AudioSource data, float delayBySeconds = 0, bool loop = false, float volume = 1, GameObject obj=null)
		{
			if (data == null)
			{
				Debug.LogError ("PlayMusic AudioSource data is null");
				return null;
			}

			if (delayBySeconds > 0)
			{
				new SoundPlayWithDelay().Play(data, delayBySeconds, loop, volume, true);
				return null;
			}

			SoundInfo s = new SoundInfo();
			s.base_volume = data.volume * volume;
			s.audio_source = data;
			s.game_object = obj;
			// Music bypasses AudioListener.volume, so only current_music_volume scales it: source
			// volume 0.8, call volume 0.5 and music level 0.6 give base 0.4 and a played volume of
			// 0.24.
			data.ignoreListenerVolume = true;
			data.volume = data.volume * volume * current_music_volume;
			data.loop = loop;

			data.Play();
			musics.Add(s);

			return data;
		}

		public AudioSource PlayMusic( string path, float delayBySeconds = 0, bool loop = false, float volume = 1) 
		{
			AudioClip clip = Resources.Load (path) as AudioClip;
			return PlayMusic( clip, delayBySeconds, loop, volume); 
		}

		public AudioSource PlayMusic( AudioClip data, float delayBySeconds = 0, bool loop = false, float volume = 1) 
		{
			AudioSource audio = gameObject.AddComponent<AudioSource> ();
			audio.clip = data;
			return PlayMusic( audio, delayBySeconds, loop, volume); 
		}

		public void SetSoundVolume( float volume )
		{
			sound_volume = volume;
			Profile.SaveGlobalVar <float> (SOUND_VOLUME_VAR, volume, true);
			// AudioListener.volume is global, so this level scales every source that does not
			// ignore the listener.
			AudioListener.volume = bSoundOn?sound_volume:0f;
			UpdateSounds();
		}

		public void SetSoundOn( bool bOn )
		{
			bSoundOn = bOn;
			Profile.SaveGlobalVar <bool> (SOUND_VOLUME_ON_VAR, bOn, true);
			AudioListener.volume = bSoundOn?sound_volume:0f;
			UpdateSounds();
		}

		/// <summary>
		/// Restores each playing sound to its base volume and drops entries whose source is gone or
		/// stopped; skipped while sounds are paused, because paused sources report isPlaying as
		/// false and would be removed.
		/// </summary>
		void UpdateSounds( )
		{
			if (bSoundPaused)
				return;

			for (int i=0; i<sounds.Count; ++i) 
			{

				if (sounds [i].audio_source != null && sounds [i].audio_source.isPlaying) 
				{
				
					sounds [i].audio_source.volume = sounds [i].base_volume;
				
				} else {
				
					sounds [i].Desroy ();
					// After RemoveAt the next entry shifts into slot i, so i is stepped back to
					// check it too.
					sounds.RemoveAt (i);
					--i;
				}
			}
		}

		public void SetMusicVolume( float volume )
		{
			music_volume = volume;
			Profile.SaveGlobalVar <float> (MUSIC_VOLUME_VAR, volume, true);
			current_music_volume = bMusicOn?music_volume:0f;
			UpdateMusics();
		}

		public void SetMusicOn( bool bOn ) 
		{
			bMusicOn = bOn;
			Profile.SaveGlobalVar <bool> (MUSIC_VOLUME_ON_VAR, bOn, true);
			current_music_volume = bMusicOn?music_volume:0f;
			UpdateMusics();
		}

		// Update is called once per frame
		void Update () 
		{
			// Music volume is reapplied every frame, which is also where ended music is detected
			// and OnMusicEnd raised.
			UpdateMusics();
		}

		void UpdateMusics( )
		{
			if (bMusicPaused)
				return;

			for (int i=0; i<musics.Count; ++i) 
			{
				AudioSource audio = musics[i].audio_source;
				if(audio!=null && audio.isPlaying )
				{
					audio.volume = musics [i].base_volume * current_music_volume;
				}
				else
				{

					if (OnMusicEnd != null)
					{
						OnMusicEnd(audio != null? audio.clip: null);
					}

					musics [i].Desroy ();
					musics.RemoveAt (i);
					--i; 
				}
			}
		}

		/// <summary>
		/// Once per second removes stopped or destroyed entries from both lists; the pause flags in
		/// the loop conditions leave paused entries in place.
		/// </summary>
		public IEnumerator checkSounds( )
		{
			for (;;) 
			{
				yield return new WaitForSeconds ( 1 ); // every 1 s.
				
				for (int i=0; !bMusicPaused && i<musics.Count; ++i) 
				{
					if ( musics[i].audio_source==null || !musics[i].audio_source.isPlaying ) 
					{
						musics [i].Desroy (); 
						musics.RemoveAt (i);
						--i;
					}
				}

				// sound

				for (int i=0; !bSoundPaused && i<sounds.Count; ++i) 
				{
					if ( sounds[i].audio_source==null || !sounds[i].audio_source.isPlaying ) 
					{
						sounds [i].Desroy (); 
						sounds.RemoveAt (i);
						--i;
					}
				}

			}
		}

		public void StopAllSounds( )
		{
			for (int i=0; i<sounds.Count; ++i) 
			{
				sounds [i].Desroy ();
			}
			sounds.Clear ();
		}

		public void StopAllMusics( )
		{
			for (int i=0; i<musics.Count; ++i) 
			{
				// Entries whose source is already destroyed are skipped and simply cleared with
				// the rest.
				if( musics[i].audio_source )
					musics [i].Desroy(); 
			}
			musics.Clear ();


		}

		public void StopAll( )
		{
			StopAllSounds ();
			StopAllMusics ();
		}

		/// <summary>
		/// Pausing scans every AudioSource in the scene, not only tracked ones, and pauses those
		/// playing; resuming plays the recorded sources that still exist.
		/// </summary>
		public void PauseAllSounds( bool bPause )
		{
			bSoundPaused = bPause;

			if ( bPause) {
			
				// Clearing first means a resume touches only sources paused by the latest pause.
				pausedSounds.Clear();

				AudioSource[] objs = GameObject.FindObjectsOfType<AudioSource>();
				foreach( AudioSource AS in objs)
				{
					if(AS && AS.isPlaying)
					{
						AS.Pause();
						pausedSounds.Add(AS);
					}
				}
			}
			else
			{
				foreach(AudioSource AS in pausedSounds)
				{
					if(AS != null)
					{
						AS.Play();     
					}
				}


				pausedSounds.Clear();

			}
		}

		/// <summary>
		/// Only tracked music entries are paused or unpaused; the flag also stops UpdateMusics and
		/// checkSounds from discarding them meanwhile.
		/// </summary>
		public void PauseAllMusic( bool bPause ) 
		{
			bMusicPaused = bPause;

			for (int i=0; i<musics.Count; ++i) 
			{
				if (musics [i].audio_source == null)
					continue;

				if( bPause )
					musics [i].audio_source.Pause();
				else
					musics [i].audio_source.UnPause(); 
			}
		}

		public void PauseAll( bool bPause )
		{
			PauseAllSounds( bPause );
			PauseAllMusic( bPause );
		}

		public float GetSoundVolume()
		{
			return sound_volume;
		}

		public bool IsSoundOn()
		{
			return bSoundOn;
		}

		public float GetMusicVolume()
		{
			return music_volume;
		}

		public bool IsMusicOn()
		{
			return bMusicOn;
		}
	}

	/// <summary>
	/// Tracking record for one source: base_volume is its volume before music scaling, and
	/// game_object, when set, is destroyed with it.
	/// </summary>
	public class SoundInfo 
	{
		public float base_volume;
		public AudioSource audio_source;
		public GameObject game_object;

		/// <summary>
		/// Stops the source and destroys game_object if set; the AudioSource component itself is
		/// destroyed only when it lives on the SoundManager's object, as those made by the
		/// AudioClip overloads do, so other objects' sources are only stopped.
		/// </summary>
		public void Desroy()
		{
			if (game_object)
				GameObject.Destroy (game_object);
			
			if (audio_source) {
				
				audio_source.Stop ();
				if (audio_source.gameObject == SingletonMB<SoundManager>.Instance.gameObject)
					GameObject.Destroy (audio_source);
			}
		}
	}

	/// <summary>
	/// Holds the arguments of one delayed play request until a coroutine on the SoundManager
	/// replays them with zero delay.
	/// </summary>
	class SoundPlayWithDelay
	{
		float delayBySeconds;
		AudioSource data;
		bool loop;
		bool isMusic;
		float volume;

		public void Play(AudioSource _data, float _delayBySeconds, bool _loop, float _volume, bool _isMusic = false)
		{
			delayBySeconds = _delayBySeconds;
			// StartCoroutine runs PlayWithDelay up to its first yield right away, so
			// delayBySeconds must be set before this call; the other fields are read only after
			// the wait.
			SingletonMB<SoundManager>.Instance.StartCoroutine(PlayWithDelay());

			data = _data;
			loop = _loop;
			volume = _volume;
			isMusic = _isMusic;
		}

		IEnumerator PlayWithDelay()
		{
			yield return new WaitForSeconds(delayBySeconds);

			if(isMusic)
			{
				// A delayed music request stops all current music before starting, whereas a
				// delayed sound plays alongside existing ones.
				SingletonMB<SoundManager>.Instance.StopAllMusics();
				SingletonMB<SoundManager>.Instance.PlayMusic(data, 0, loop, volume);
			}
			else
			{
				SingletonMB<SoundManager>.Instance.PlaySound(data, 0, loop, volume);
			}
		}
	}
}
