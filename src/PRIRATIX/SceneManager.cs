/*
 * Tracks loaded scenes as persistent RootObject GameObjects and drives their loading and
 * unloading. When a scene's RootObjects component wakes, it calls MoveRootObjects on the
 * SceneManager singleton. That call creates a root named after the scene, takes its type from the
 * entry LoadLevel or LoadPanel put in ScenesToLoad, reparents the listed transforms and raises
 * load events. Unloading marks the root as closing and may wait for FadeoutEffect animations under
 * it; it then raises unload events, drops the root from the static LoadedScenes list and destroys
 * it. The first RootObjects to wake also creates singletons by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Adv;

namespace PRIRATIX
{
	/// <summary>
	/// Holds GameObjects, each paired with the RootObject at the top of its hierarchy when it was
	/// added. Count prunes entries that are gone or inactive, and counts the rest unless their root
	/// is a GameLevel that gzApplication reports as paused.
	/// </summary>
	public class RefObjects
	{
		public class RefObject
		{
			public GameObject go ;
			/// <summary>
			/// Captured once in Add and never refreshed, so reparenting the object later does not
			/// change which root is checked for pause.
			/// </summary>
			public RootObject root ;
			public RefObject(GameObject _go, RootObject _root)
			{
				go = _go ; root = _root ;
			}
		}
		
		List<RefObject> refObjects = new List<RefObject>();
		/// <summary>
		/// Valid only right after UpdateRefs, which is why Count recomputes it before returning it.
		/// </summary>
		int ActiveRefCount = 0 ;
	
		//-----------------------------------------
		public RefObjects()
		{
		}

		//-----------------------------------------
		public void Add(GameObject go)
		{
			// Unity's bool conversion rejects destroyed objects as well as null. Adding the same
			// object twice makes two entries, and it is then counted twice.
			if (go)
			{
				// GetSceneRoot gives null when the top object has no RootObject; such entries are
				// then never treated as a paused game level.
				refObjects.Add(new RefObjects.RefObject(go, SceneManager.GetSceneRoot(go.transform)));
			}
		}

		//-----------------------------------------
		public void Remove(GameObject go)
		{
			if (go)
			{
				// Removes every entry for go, not just the first.
				for (int i = 0; i < refObjects.Count; i++)
				{
					RefObjects.RefObject refObj = refObjects[i];
					if (refObj != null)
					{
						if (refObj.go == go)
						{
							refObjects.RemoveAt(i);
							// Steps back so the entry that shifted into slot i is checked too. For
							// example, with [A, B, B], removing B at index 1 rechecks index 1 and
							// so catches the second B.
							i--;
						}
					}
				}
			}
		}

		//-----------------------------------------
		public int Count()
		{
			UpdateRefs();
			return ActiveRefCount ;
		}

		//-----------------------------------------
		void UpdateRefs()
		{
			ActiveRefCount = 0 ;
			for(int i=0; i<refObjects.Count; i++)
			{
				RefObjects.RefObject refObj = refObjects[i];
				// Entries whose object was destroyed or is inactive in the hierarchy are removed
				// for good, not skipped. An object that is deactivated and later reactivated must
				// be added again to be counted.
				if (refObj == null || refObj.go == null || !refObj.go.activeInHierarchy)
				{
					refObjects.RemoveAt(i); 
					i-- ;
				}
				else
				{
					// Entries under a root of any other type, or under no root, are never held
					// back by pause.
					bool isGameLevel = (refObj.root != null && refObj.root.sceneType == RootObject.SceneType.GameLevel);
					
					// An entry is counted unless all three hold: its root is a GameLevel,
					// gzApplication.IsPaused is true and IsPause(root) is true. Such an entry
					// stays in the list and counts again once the pause ends.
					if (!isGameLevel || !gzApplication.IsPaused || !gzApplication.IsPause(refObj.root))
						ActiveRefCount ++;
				}
			}
		}
	}
	
	//-----------------------------------------
	public class RootObject : MonoBehaviour
	{
		/// <summary>
		/// Any is used only as a wildcard in UnloadScenesByType, and Singletons roots are skipped
		/// by every by-type unload. A root's sceneType defaults to GameLevel when no load call
		/// recorded a type for its scene.
		/// </summary>
		public enum SceneType
		{
			Any = 0,
			GameLevel,
			Interface,
			Singletons,
		}

		public bool bPaused;
		/// <summary>
		/// Set once UnloadScene starts, so a second request for the same root is rejected while its
		/// fade-out is still running.
		/// </summary>
		public bool bClosing;
		
		//-----------------------------------------
		public SceneType sceneType = SceneType.GameLevel;
	
		//-----------------------------------------
		void OnDestroy()
		{
		}
	}
	
	//-----------------------------------------
	public class RootObjects : MonoBehaviour
	{
		/// <summary>
		/// Becomes the name of the created root and the key looked up in ScenesToLoad, so it must
		/// match the name passed to LoadLevel or LoadPanel for the scene to get the right type.
		/// </summary>
		public string SceneName;
		
		/// <summary>
		/// Top-level transforms that MoveRootObjects reparents under the scene's persistent root.
		/// </summary>
		public List<Transform> Root_Objects = new List<Transform>();

		/// <summary>
		/// Static, so the singleton list is processed once across all scenes. It is set before the
		/// resource is loaded, so a missing list is not retried on later scenes.
		/// </summary>
		static bool bSingletonsInitialized = false;
		
		//-----------------------------------------
		void Awake()
		{
			if (!bSingletonsInitialized)
			{
				InitializeSingletons();
			}
			
			// The scene-loaded event fires before the objects are moved under their root. Start
			// runs later and sends SceneInitialized with the finished root.
			StaticEvents.SceneLoaded();
			SingletonMB<SceneManager>.Instance.MoveRootObjects(this);
		}
		
		//-----------------------------------------
		void InitializeSingletons()
		{
			bSingletonsInitialized = true ;

			// Resources.Load returns null when no asset of that name and type is in a Resources
			// folder.
			SingletonsList list = Resources.Load<SingletonsList>("SingletonsList");
			
			if (list == null)
			{
				Debug.LogError("Cann't load resource \"SingletonsList\". You need to copy template of it from GZEngine/Singleton/SingletonsListTemplate.asset in your project");
				return ;
			}
			
			
			// Names are processed in list order. A name that fails is logged and skipped, and the
			// rest still run.
			foreach(string singleton_name in list.Singletons)
			{
				InitializeSingletons(singleton_name);
			}						
		}
		
		//-----------------------------------------
		bool InitializeSingletons(string singleton_name)
		{			
			// A name without its assembly is resolved only in the calling assembly and the core
			// library, so types elsewhere need assembly-qualified names.
			Type type = Type.GetType(singleton_name);
			
			if (type == null)
			{
				Debug.LogError("Cann't find Type: " + singleton_name);
				return false ;
			}
			
			// Only non-public static methods match. FlattenHierarchy also finds one declared on a
			// base class, as long as it is not private there.
			System.Reflection.MethodInfo method = type.GetMethod("CreateSingletoneInstance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy);
			
			if (method == null)
			{
				Debug.LogError("Cann't find CreateSingletoneInstance method in " + singleton_name + " class");
				return false ;
			}
			// Invoked with no target and no arguments, so the method must be static and take no
			// parameters.
			method.Invoke(null, new object[] {});
			return true ;
		}
		
		//-----------------------------------------
		void Start()
		{
			// This finds a RootObject only if this component's object is among the moved
			// transforms or beneath one; otherwise it is null.
			RootObject rootObj = transform.root.GetComponent<RootObject>();
			StaticEvents.SceneInitialized(rootObj);					
		}
	}

	//-----------------------------------------
	public class SceneManager : SingletonMB<SceneManager>
	{
		public delegate void AllLevelsUnloadHandler();
		public delegate void AllScenesUnloadHandler();
		/// <summary>
		/// progress runs from 0 to 1. CheckProgress reports values below 1 while loading and then
		/// exactly one 1.0 when done.
		/// </summary>
		public delegate void ChangeProgreesHandler(float progress, AsyncOperation op);
		public delegate void LevelLoadHandler(RootObject level);
		public delegate void LevelUnloadHandler(RootObject level);
		public delegate void SceneLoadHandler(RootObject scene);
		public delegate void SceneUnloadHandler(RootObject scene);
		public delegate void SceneUnloadStartHandler(RootObject scene);

		/// <summary>
		/// The events are static, so handlers stay attached regardless of which SceneManager
		/// instance raises them.
		/// </summary>
		public static event LevelLoadHandler OnLevelLoad;
		public static event AllLevelsUnloadHandler OnAllLevelsUnload;
		public static event LevelUnloadHandler OnLevelUnload;
		public static event SceneLoadHandler OnSceneLoad;
		public static event AllScenesUnloadHandler OnAllScenesUnload;
		public static event SceneUnloadHandler OnSceneUnload;
		public static event SceneUnloadStartHandler OnSceneStartUnload;

		/// <summary>
		/// Pending scene types keyed by scene name. A second request for the same name before it
		/// arrives overwrites the first, and MoveRootObjects removes the entry once the scene
		/// arrives.
		/// </summary>
		Dictionary<string, RootObject.SceneType> ScenesToLoad = new Dictionary<string, RootObject.SceneType>();

		/// <summary>
		/// Static list of every root made by CreateRootObject, including the singletons root.
		/// </summary>
		static List<RootObject> LoadedScenes = new List<RootObject>();
		static RootObject SingletonsRoot = null;

		//-----------------------------------------
		public static List<RootObject> GetLoadedScenes()
		{
			// Returns the live list rather than a copy, so changing it changes what the manager
			// treats as loaded.
			return LoadedScenes ;
		}

		//-----------------------------------------
		static RootObject CreateRootObject(string Name)
		{
			GameObject go = new GameObject();
			// Keeps roots alive through non-additive loads; they leave only through
			// UnloadSceneImmediate.
			UnityEngine.Object.DontDestroyOnLoad(go);
			go.name = Name ;
			go.AddComponent(typeof(RootObject));
			RootObject root = go.GetComponent<RootObject>();
			LoadedScenes.Add(root);
			return root ;
		}

		//-----------------------------------------
		public static RootObject GetSingletonsRoot()
		{
			// Unity's null check also recreates the root if the old one was destroyed. The
			// singletons root is added to LoadedScenes like any scene.
			if (SingletonsRoot == null)
			{
				SingletonsRoot = CreateRootObject("(singletons)");
				SingletonsRoot.sceneType = RootObject.SceneType.Singletons;
			}
			return SingletonsRoot ;
		}

		//-----------------------------------------
		void LoadScene(string SceneName, bool isAdditive = true)
		{
			if (isAdditive)
			{
				Application.LoadLevelAdditive(SceneName);
			}
			else
			{
				Application.LoadLevel(SceneName);
			}
		}

		//-----------------------------------------
		AsyncOperation LoadSceneAsync(string SceneName, ChangeProgreesHandler progress_handler, bool isAdditive = true, bool sceneActive = true, UnityEngine.ThreadPriority priority = UnityEngine.ThreadPriority.High)
		{
			AsyncOperation op = null;
			if (isAdditive)
			{
				op = Application.LoadLevelAdditiveAsync(SceneName);
			}
			else
			{
				op = Application.LoadLevelAsync(SceneName);
			}
			// With activation held back, Unity stops progress short of 1 and isDone stays false,
			// so CheckProgress keeps polling until activation is allowed.
			if (!sceneActive)
			{
				op.allowSceneActivation = false;
			}
			// Converts the ThreadPriority enum to the int that AsyncOperation.priority takes.
			op.priority = (int)priority;
			StartCoroutine(CheckProgress(SceneName, progress_handler, op));
			return op ;
		}

		//-----------------------------------------
		IEnumerator CheckProgress(string SceneName, ChangeProgreesHandler progress_handler, AsyncOperation op)
		{
			// Yields before the first report, so the first callback arrives a frame after the load
			// starts.
			while (!op.isDone)
			{
				yield return null;
				if (progress_handler != null && op.progress < 1.0f)
				{
					progress_handler(op.progress, op);
				}
			}
			// The final 1.0 is always sent, even if the handler never saw a lower value.
			if (progress_handler != null)
			{
				progress_handler(1.0f, op);
			}
		}

		//-----------------------------------------
		public bool UnloadScene(RootObject Scene, bool bForce = false)
		{
			if (Scene == null)
			{
				Debug.LogError("SceneManager.UnloadScene: Scene = null");
				return false ;
			}
			if (Scene.bClosing)
			{
				Debug.LogError("SceneManager.UnloadScene: " + Scene.name + " - Scene.bClosing = true - trying to clоse the same scene twice.");
				return false ;
			}
			// Listeners run while bClosing is still false.
			if (OnSceneStartUnload != null)
			{
				OnSceneStartUnload(Scene);
			}
			// Returns true once the unload has started; a non-forced unload finishes in a later
			// frame.
			Scene.bClosing = true;
			if (bForce)
			{
				UnloadSceneImmediate(Scene);
			}
			else
			{
				// Effects are started now, and the coroutine only waits on them before destroying
				// the scene.
				List<gzEffect> effects = StartFadeoutEffect(Scene);
				StartCoroutine(FadeoutCoroutine(Scene, effects));
			}
			return true ;
		}

		//-----------------------------------------
		void UnloadSceneImmediate(RootObject Scene)
		{
			// Events fire before destruction so handlers can still reach the scene's objects.
			if (OnSceneUnload != null)
			{
				OnSceneUnload(Scene);
			}
			if (Scene.sceneType == RootObject.SceneType.GameLevel && OnLevelUnload != null)
			{
				OnLevelUnload(Scene);
			}
			// DestroyImmediate removes the root and its children in this same frame.
			LoadedScenes.Remove(Scene);
			UnityEngine.Object.DestroyImmediate(Scene.gameObject);
		}

		//-----------------------------------------
		IEnumerator FadeoutCoroutine(RootObject Scene, List<gzEffect> effects)
		{
			// With no fade effects the scene is still kept for one frame before it is destroyed.
			if (effects.Count == 0)
			{
				yield return null;
			}
			else
			{
				// Gathers each effect's wait instruction and yields the combined wait from
				// MonoBehaviourExtentions.WaitForCoroutines.
				YieldInstruction[] waits = new YieldInstruction[effects.Count];
				int index = 0;
				foreach (gzEffect effect in effects)
				{
					waits[index++] = effect.WaitForAnimation(null);
				}
				yield return MonoBehaviourExtentions.WaitForCoroutines(this, waits);
			}
			UnloadSceneImmediate(Scene);
		}

		//-----------------------------------------
		List<gzEffect> StartFadeoutEffect(RootObject Scene)
		{
			List<gzEffect> effects = new List<gzEffect>();
			FadeoutEffect[] fadeouts = UnityEngine.Object.FindObjectsOfType<FadeoutEffect>();
			foreach (FadeoutEffect fadeout in fadeouts)
			{
				// Only fade-outs whose top-level root is this scene's root are started. Effects
				// that return null from StartEffect are not waited on.
				if (fadeout.transform.root != Scene.transform)
					continue;

				gzEffect effect = fadeout.StartEffect();
				if (effect != null)
				{
					effects.Add(effect);
				}
			}
			return effects ;
		}

		//-----------------------------------------
		void UnloadScenesByType(RootObject.SceneType unloadType, bool bForce = false, bool bUnloadMenu = true)
		{
			// Matches are collected first, because a forced UnloadScene removes entries from
			// LoadedScenes, and changing a list inside its foreach would throw.
			List<RootObject> toUnload = new List<RootObject>();
			foreach (RootObject scene in LoadedScenes)
			{
				// When bUnloadMenu is false and the menu manager has a comparer, the scene named
				// by its rootSceneName is kept.
				if (SingletonMB<advGameplayMenuManager>.Instance && SingletonMB<advGameplayMenuManager>.Instance.GetMenuComparer() && !bUnloadMenu && SingletonMB<advGameplayMenuManager>.Instance.GetMenuComparer().rootSceneName == scene.name)
					continue;

				// The singletons root is never unloaded here, even for Any.
				if (scene.sceneType == RootObject.SceneType.Singletons)
					continue;

				// Any matches every non-singleton type. Scenes already closing are passed on as
				// well and are rejected with an error by UnloadScene.
				if (scene.sceneType == unloadType || unloadType == RootObject.SceneType.Any)
				{
					toUnload.Add(scene);
				}
			}
			foreach (RootObject scene in toUnload)
			{
				UnloadScene(scene, bForce);
			}
		}

		//-----------------------------------------
		public static string GetSceneName(Transform obj)
		{
			// Returned when neither the root lookup nor the RootObjects search finds the object.
			string sceneName = "NULL";
			RootObject root = GetSceneRoot(obj);
			if (root)
			{
				sceneName = root.name;
			}
			else
			{
				// Covers objects not yet moved under a root: the object, or its top-level
				// transform, is matched against each RootObjects list.
				RootObjects[] rootObjectsList = UnityEngine.Object.FindObjectsOfType<RootObjects>();
				foreach (RootObjects rootObjects in rootObjectsList)
				{
					foreach (Transform t in rootObjects.Root_Objects)
					{
						if (t == obj || t == obj.root)
						{
							sceneName = rootObjects.SceneName;
							break;
						}
					}
				}
			}
			return sceneName ;
		}

		//-----------------------------------------
		public static RootObject GetSceneRoot(Transform obj)
		{
			// A Transform with no parent is its own root, so the RootObject is read from the
			// top-level object and is null if that object has none.
			Transform root = obj.root;
			if (root == null)
			{
				return null;
			}
			return root.GetComponent<RootObject>();
		}

		//-----------------------------------------
		public void LoadLevel(string LevelName, bool isAdditive = true)
		{
			LoadScene(LevelName, isAdditive);
			// The type is recorded after the load request; MoveRootObjects reads it when the
			// loaded scene's RootObjects wakes.
			ScenesToLoad[LevelName] = RootObject.SceneType.GameLevel;
		}

		//-----------------------------------------
		public void LoadLevelAsync(string LevelName, ChangeProgreesHandler progress_handler, bool isAdditive = true, bool sceneActive = true, UnityEngine.ThreadPriority priority = UnityEngine.ThreadPriority.High)
		{
			LoadSceneAsync(LevelName, progress_handler, isAdditive, sceneActive, priority);
			ScenesToLoad[LevelName] = RootObject.SceneType.GameLevel;
		}

		//-----------------------------------------
		public void UnloadAllGameLevels()
		{
			// Forced, so matching levels are destroyed synchronously before OnAllLevelsUnload
			// fires.
			UnloadScenesByType(RootObject.SceneType.GameLevel, true, true);
			if (OnAllLevelsUnload != null)
			{
				OnAllLevelsUnload();
			}
		}

		//-----------------------------------------
		public void LoadPanel(string PanelName)
		{
			// When the menu comparer knows the panel name, the panel is handed to it; no scene is
			// loaded and no type is recorded.
			if (SingletonMB<advGameplayMenuManager>.Instance && SingletonMB<advGameplayMenuManager>.Instance.GetMenuComparer() != null && SingletonMB<advGameplayMenuManager>.Instance.GetMenuComparer().GetMenuByName(PanelName))
			{
				SingletonMB<advGameplayMenuManager>.Instance.GetMenuComparer().LoadPanel(PanelName);
			}
			else
			{
				LoadScene(PanelName, true);
				ScenesToLoad[PanelName] = RootObject.SceneType.Interface;
			}
		}

		//-----------------------------------------
		public void LoadPanelAsync(string PanelName, ChangeProgreesHandler progress_handler)
		{
			// Always additive and always recorded as Interface; unlike LoadPanel, it does not
			// consult the menu comparer.
			LoadSceneAsync(PanelName, progress_handler, true, true, UnityEngine.ThreadPriority.High);
			ScenesToLoad[PanelName] = RootObject.SceneType.Interface;
		}

		//-----------------------------------------
		public void UnloadAllPanels()
		{
			// Forced, and keeps the menu scene because bUnloadMenu is false.
			UnloadScenesByType(RootObject.SceneType.Interface, true, false);
		}

		//-----------------------------------------
		public void UnloadAllScenes(bool bUnloadMenu = true)
		{
			UnloadScenesByType(RootObject.SceneType.Any, true, bUnloadMenu);
			if (OnAllScenesUnload != null)
			{
				OnAllScenesUnload();
			}
		}

		//-----------------------------------------
		public bool UnloadScene(string SceneName, bool bForce = false)
		{
			// An unknown name returns false without logging, unlike a null root.
			RootObject scene = GetLoadedScene(SceneName);
			if (scene == null)
			{
				return false ;
			}
			return UnloadScene(scene, bForce);
		}

		//-----------------------------------------
		public static bool IsSceneLoaded(string SceneName)
		{
			return GetLoadedScene(SceneName) != null;
		}

		//-----------------------------------------
		public static RootObject GetLoadedScene(string SceneName)
		{
			RootObject result = null;
			foreach (RootObject scene in LoadedScenes)
			{
				// Skips destroyed roots using Unity's null check. The first root whose name equals
				// SceneName wins.
				if (scene == null)
					continue;

				if (scene.name == SceneName)
				{
					result = scene;
					break;
				}
			}
			return result ;
		}

		//-----------------------------------------
		public static List<RootObject> GetLoadedScenesByType(RootObject.SceneType type)
		{
			List<RootObject> result = new List<RootObject>();
			foreach (RootObject scene in LoadedScenes)
			{
				// An exact match, so passing Any returns only roots whose type is Any, not all
				// scenes.
				if (scene.sceneType == type)
				{
					result.Add(scene);
				}
			}
			return result ;
		}

		//-----------------------------------------
		public void MoveRootObjects(RootObjects rootObjects)
		{
			string sceneName = rootObjects.SceneName;
			// A new root is made on every call, so a scene loaded twice gives two roots with the
			// same name, and GetLoadedScene finds the first.
			RootObject root = CreateRootObject(sceneName);
			Transform rootTransform = root.transform;
			// Scenes with no recorded type keep the GameLevel default.
			if (ScenesToLoad.ContainsKey(sceneName))
			{
				root.sceneType = ScenesToLoad[sceneName];
				ScenesToLoad.Remove(sceneName);
			}
			foreach (Transform t in rootObjects.Root_Objects)
			{
				// Setting parent keeps each object's world position.
				t.transform.parent = rootTransform;
			}
			// OnSceneLoad fires for every scene, and OnLevelLoad fires after it only for GameLevel
			// roots.
			if (OnSceneLoad != null)
			{
				OnSceneLoad(root);
			}
			if (root.sceneType == RootObject.SceneType.GameLevel && OnLevelLoad != null)
			{
				OnLevelLoad(root);
			}
		}

		//-----------------------------------------
		public void _DontDestroyOnLoad(GameObject go)
		{
			// Reparents under the persistent singletons root, so go survives scene loads because
			// its root does.
			RootObject root = GetSingletonsRoot();
			if (root)
			{
				go.transform.parent = root.transform;
			}
		}
	}
}
