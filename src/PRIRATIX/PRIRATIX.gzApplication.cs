/*
 * Application-wide singleton that loads the "Application" resource prefab for global settings,
 * picks the UI language, and manages pause, focus and time scale. Params and AdventureParams load
 * that prefab on first use. Pausing is reference-counted and applied at the end of a frame. Losing
 * focus stops time on the next frame, may open the global pause panel and saves the profile, which
 * is also saved on quit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace PRIRATIX
{
	public class gzApplication : SingletonMB<gzApplication>
	{
		static gzApplicationParams                _params;
		static bool                               IsLoaded = false;
		static public Adv.advAdventureParams      _adventureParams;

		public static event GamePausedHandler OnGamePaused;
		public static event GameFocusHandler OnGameFocused;
		
		#region Properties

		/// <summary>
		/// The first access triggers Load; later accesses return the cached component.
		/// </summary>
		static public gzApplicationParams Params
		{
			get { 
				if( IsLoaded == false )
				{
					Load();
					IsLoaded = true;
				}
			
				return _params; 
			}
		}

		static public Adv.advAdventureParams AdventureParams
		{
			get 
			{ 
				if( IsLoaded == false )
				{
					Load();
					IsLoaded = true;
				}
				
				return _adventureParams; 
			}
		}

		#endregion
		
		public delegate void GamePausedHandler(bool bPause);
		public delegate void GameFocusHandler(bool bFocus);


		// Use this for initialization
		void Awake()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Application.targetFrameRate = 60;
			
			if (IsLoaded == false)
			{
				Load();
				IsLoaded = true;
			}

			Adv.advInventoryItemsVisualContainer.GetInstance(); //need to create container early
		}

		/// <summary>
		/// Instantiates a copy of the prefab, parents it under the singleton and keeps its two
		/// parameter components; a missing component leaves the matching property null.
		/// </summary>
		static void Load()
		{
			GameObject rsObj = Resources.Load<GameObject>("Application") as GameObject;
			rsObj = GameObject.Instantiate(rsObj) as GameObject;

			if (rsObj == null)
			{
				Debug.LogError("Could't load resource: Application");
			} 
			else
			{
				rsObj.transform.parent = Instance.transform;
				
				// connect to parameters
				_params = rsObj.GetComponent<gzApplicationParams>();
				_adventureParams = rsObj.GetComponent<Adv.advAdventureParams>();
			}
		}

		string GetSystemLang()
		{
			string retValue;

			switch (Application.systemLanguage.ToString())
			{
			case "English":		retValue = "EN"; break;
			case "Russian":		retValue = "RU"; break;
			case "German":		retValue = "DE"; break;
			case "Italian":		retValue = "IT"; break;
            case "French":		retValue = "FR"; break;
            case "Spanish":		retValue = "ES"; break;
            case "Portuguese":	retValue = "PT"; break;
			case "Ukrainian":	retValue = "UA"; break;
			case "Dutch":		retValue = "NL"; break;
			default:			retValue = "EN"; break;
			}

			return retValue;
		}

		/// <summary>
		/// Waits one frame, then prefers a language saved in PlayerPrefs, then the system language;
		/// if localization has neither, the current language stays.
		/// </summary>
		IEnumerator Start()
		{
			Application.runInBackground = true;

			yield return null;

			if (PlayerPrefs.HasKey("SavedLanguage") && I2.Loc.LocalizationManager.HasLanguage( PlayerPrefs.GetString("SavedLanguage") ) )
			{
				I2.Loc.LocalizationManager.CurrentLanguage = PlayerPrefs.GetString("SavedLanguage");
			}
			else if( I2.Loc.LocalizationManager.HasLanguage( GetSystemLang() ))
			{
				I2.Loc.LocalizationManager.CurrentLanguage = GetSystemLang();
			}
		}

		#region Pausing and Focus

		private static int _refPause = 0;
		private static bool _bPaused = false;
		/// <summary>
		/// Setting queues the change on GameManager's coroutine, so the getter keeps its old value
		/// until the end of the frame; nothing happens without a GameManager instance.
		/// </summary>
		static public bool IsPaused
		{
			set
			{
				if (GameManager.Instance)
				{
					GameManager.Instance.StartCoroutine(Instance.ChangePauseOnNextFrame(value));
				}
			}
			get
			{
				return _bPaused;
			}
		}

		/// <summary>
		/// Counts pause requests: two true and one false leave the count at 1, still paused, and a
		/// count of 0 or below unpauses. With more than one request open, a loaded global pause
		/// scene that is not closing is unloaded. OnGamePaused fires only when the paused state
		/// changes.
		/// </summary>
		IEnumerator ChangePauseOnNextFrame(bool bPause)
		{
			yield return new WaitForEndOfFrame();
		
			bool PauseBefore = IsPaused;
			
			if (bPause)
				_refPause++;
			else
				_refPause--;
			
			if (_refPause <= 0)
			{
				_bPaused = false;
			}
			else
			{
				_bPaused = true;
			}

			if (_refPause > 1 )
			{
				if( Params.GlobalPauseSceneName != null &&
				   Params.GlobalPauseSceneName != string.Empty &&
				   SceneManager.IsSceneLoaded(Params.GlobalPauseSceneName) &&
				   SceneManager.GetLoadedScene(Params.GlobalPauseSceneName).bClosing == false )
				{
					SceneManager.Instance.UnloadScene(Params.GlobalPauseSceneName);
				}
			}

			if (IsPaused != PauseBefore && OnGamePaused != null)
			{
				OnGamePaused(IsPaused);
			}
		}

        public static bool IsPause(RootObject rootObject)
        {
            if(rootObject == null)
            {
				Debug.LogError("advGestureManager: root_obj == null");
                return false;
            }

			return rootObject.bPaused;
        }

		private static bool _isFocus = true;

		static public bool IsFocus
		{
			get
			{
				return _isFocus;
			}
		}

		void OnApplicationFocus(bool focusStatus)
		{
			_isFocus = focusStatus;
			StartCoroutine(DelayedChangeTimeScale());

			// The pause panel opens only on losing focus outside the editor, with no on-screen
			// keyboard, while not already paused and when the parameters enable it.
			if (!TouchScreenKeyboard.visible && !focusStatus && !Application.isEditor && !IsPaused && Params && Params.IsGlobalPausePanel)
			{
				SceneManager.Instance.LoadPanel(Params.GlobalPauseSceneName);
			}
			
			if (OnGameFocused != null)
			{
				OnGameFocused(focusStatus);
			}
			if (focusStatus)
			{
				PlayerCursor.ResetCursor();
				
			}
			else
			{
				Profile.Save();
			}
		}

		/// <summary>
		/// Runs one frame after the focus change: focus sets time scale 1 and loss of focus sets 0,
		/// unless a manual scale is active.
		/// </summary>
		private IEnumerator DelayedChangeTimeScale()
		{
			yield return null;
			
			if( !isTimeScaleManual )
			{
				if (_isFocus)
				{
					Time.timeScale = 1;
				}
				else
				{
					Time.timeScale = 0;
				}
			}
		}

		#endregion

		static bool isTimeScaleManual = false;
		/// <summary>
		/// Any value other than 1 marks the scale as manual, so focus changes stop overriding it;
		/// passing 1 hands control back.
		/// </summary>
		public static void SetTimeScaleManual(float timeScale)
		{
			Time.timeScale = timeScale;
			isTimeScaleManual = timeScale != 1;
		}

        static Dictionary<string, int> ls;
		static public bool IsWideScreen()
		{
			// Example: 1920x1080 gives 0.5625, wide; 1024x768 gives 0.75, not wide.
			float ratio = (float)Screen.height / (float)Screen.width;
			return ratio < 0.7f;
		}

		static public bool IsGamepadEnabled()
		{
			bool bGamepadEnabled = false;
			if (Params)
			{
				bGamepadEnabled = Params.IsGamepadEnabled;
			}
			return bGamepadEnabled;
		}

		/// <summary>
		/// Drops the last segment of persistentDataPath, then appends the company and product names
		/// when set. Example: "/data/A/B" becomes "/data/A", then "/data/A/Co/Game".
		/// </summary>
		static public string GetAppSaveDataPath()
		{
			string result = Application.persistentDataPath;

			result = result.Substring(0, result.LastIndexOf('/'));
			
			if (Params && Params.SaveCompanyName != String.Empty)
			{
				result = result + "/" + Params.SaveCompanyName;
			}
			if (Params && Params.SaveProductName != String.Empty)
			{
				result = result + "/" + Params.SaveProductName;
			}

			return result;
		}

		private void OnApplicationQuit()
		{
			Profile.Save();
		}
    }
}
