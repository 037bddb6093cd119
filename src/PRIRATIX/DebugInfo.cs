/*
 * Shows a developer overlay: an IMGUI strip with a profile reset button, a button that opens the
 * Debug panel, the current level name and quality level, and optional buttons that toggle loaded
 * scenes and singleton objects. The object stays active only while the cheat named SwitchCheatName
 * is on, or in the editor. IsDebugInfoOn is static; setting it shows or hides the DebugInfo prefab
 * instance created in Start and raises OnDebugInfoOn for listeners such as DebugInfoObject.
 */
using UnityEngine;

namespace PRIRATIX {
	public class DebugInfo : SingletonMB<DebugInfo> {
		
		/// <summary>
		/// Имя чита, активирующего режим отображения дебаг информации.
		/// </summary>
		[TooltipAttribute("Имя чита, активирующего режим отображения дебаг информации.")] 
		public string SwitchCheatName = "Debug";

		private float pause;

		private GameObject debugInfoObject;

		/// <summary>
		/// Дебаг информация влючена?
		/// </summary>
		/// <value><c>true</c> if is debug info on; otherwise, <c>false</c>.</value>
		public static bool IsDebugInfoOn {
			get {
				return _isDebugInfoOn;
			}
			set {
				_isDebugInfoOn = value;
				if (SingletonMB<DebugInfo>.Instance.debugInfoObject != null) {
					SingletonMB<DebugInfo>.Instance.debugInfoObject.SetActive(_isDebugInfoOn);
				}

				if (OnDebugInfoOn != null) {
					OnDebugInfoOn(_isDebugInfoOn);
				}	
			}
		}
		static bool _isDebugInfoOn = false;

		/// <summary>
		/// Должны ли дебаг кнопки сцен отображаться.
		/// </summary>
		/// <value><c>true</c> if is debug scenes on; otherwise, <c>false</c>.</value>
		public static bool IsDebugScenesOn {
			get {
				return _isDebugScenesOn;
			}
			set {
				_isDebugScenesOn = value;
			}
		}
		static bool _isDebugScenesOn = false;

		/// <summary>
		/// Должны ли отображаться кнопки синглтонов.
		/// </summary>
		public static bool IsDebugSingletonsOn {
			get {
				return _isDebugSingletonsOn;
			}
			set {
				_isDebugSingletonsOn = value;
			}
		}
		static bool _isDebugSingletonsOn = false;

		/// <summary>
		/// Срабатывает тогда, когда дебаг информация включается / выключается.
		/// </summary>
		public delegate void DebugInfoOnHandler(bool bOn);
		public static event DebugInfoOnHandler OnDebugInfoOn;  

		void Start() {
			// The field first holds the loaded prefab and is then overwritten with its instance,
			// so before Start it is null and the IsDebugInfoOn setter only raises the event.
			debugInfoObject = Resources.Load<GameObject>("DebugInfo");
			if (debugInfoObject == null) {
				Debug.LogError("Could't load resource: DebugInfo");
			} else {
				debugInfoObject = Instantiate(debugInfoObject) as GameObject;
				if (debugInfoObject == null) {
					Debug.LogError("Could't load resource: DebugInfo");
				} else {
					debugInfoObject.transform.parent = transform;
					debugInfoObject.SetActive (IsDebugInfoOn);
				}
			}

			CheatsManager.OnCheat += OnCheat;
			// The cheat handler stays subscribed while the object is inactive, so the cheat can
			// switch it back on later.
			gameObject.SetActive(SingletonMB<CheatsManager>.Instance.GetCheatOn(SwitchCheatName) || Application.isEditor);
		}

		void OnDestroy() {
			CheatsManager.OnCheat -= OnCheat;
			base.OnDestroy ();
		}

		void OnCheat(string name, bool bOn) {
			// Only a name equal to SwitchCheatName in lower case matches; with the default "Debug"
			// that is "debug".
			if (name == SwitchCheatName.ToLower()) {
				gameObject.SetActive (bOn || Application.isEditor);
			}
		}

		void OnGUI() {
			// Resets the profile but keeps the ProfileNamed flag, rebuilds the inventory visuals,
			// unloads every scene and reloads the current level.
			if(GUI.Button(new Rect(0, 0, 50, 30), "Reset")) {
				Profile.Reset();
				Profile.SaveGlobalVar<bool>("ProfileNamed", true, false);
				Adv.advInventoryItemsVisualContainer.GetInstance().CreateVisualItems(false);
				SingletonMB<SceneManager>.Instance.UnloadAllScenes(true);
				SingletonMB<SceneManager>.Instance.LoadLevel(Application.loadedLevelName, true);
			}

			if (GUI.Button(new Rect(55, 0, 50, 30), "Debug")) {
				SingletonMB<SceneManager>.Instance.LoadPanel("Debug");
			}
		
			GUI.Label(new Rect(0, 30, 500, 20), SingletonMB<GameManager>.Instance.GetCurrentLevelName());


			int level = QualitySettings.GetQualityLevel();
			string lname = QualitySettings.names[level];

			GUI.Label(new Rect(0, 60, 500, 20), "Current quality = " + level + " (" + lname + ")");

			int posx = 220;

			RootObject Singletons = null;
			// Scene buttons start at x 220 and are 150 px wide with a 5 px gap; the singletons
			// root gets no button here and is kept for the column layout below.
			foreach (var root in SceneManager.GetLoadedScenes()) {
				if (root.sceneType == RootObject.SceneType.Singletons) {
					Singletons = (RootObject)root;
					continue;
				}

				if (IsDebugScenesOn) {
					// pause debounces toggles: after a click, further clicks are ignored for about
					// one second. It falls by Time.deltaTime on each OnGUI call, and OnGUI can run
					// several times a frame, so it may run out sooner.
					if(GUI.Button(new Rect( posx, 0, 150, 30), root.name) && pause <= 0) {
						root.gameObject.SetActive ( !root.gameObject.activeSelf);
						pause = 1f;
					}
					posx+= 155;
				}

			}

			if ( IsDebugSingletonsOn && Singletons)  {
				int posy = 35;
				int k = 1;
				int gg = 0;
				// Singleton children go in columns of 13 buttons spaced 40 px apart, starting at x
				// 200, y 35; for example, the 14th child lands at x 400, y 35.
				foreach ( Transform child in Singletons.transform ) {
					if(GUI.Button(new Rect( k * 200, posy, 200, 30), child.name) && pause <= 0) {
						child.gameObject.SetActive ( !child.gameObject.activeSelf);
						pause = 1f;
					}
					posy+= 40;
					gg++;
					if (gg >= 13) {
						k++;
						gg = 0;
						posy = 35;
					}
				}
			}

			if (pause > 0) {
				pause -= Time.deltaTime;
			}
		}
	}
}
