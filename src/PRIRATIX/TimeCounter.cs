/*
 * Counts real time while the object is active and keeps the total across sessions in a Profile
 * local variable keyed by the object's name and scoped by its root object's name. Counting stops
 * by disabling the component when the game loses focus, is paused, or its own root level is
 * paused.
 */
using UnityEngine;

namespace PRIRATIX {
	public class TimeCounter : MonoBehaviour {
		float _timeCounter = 0;
		string SceneName = string.Empty;
	
		Transform MyRoot;
		

		public float GetTime()
		{
			return _timeCounter;
		}

		// Use this for initialization
		void Start () {
			MyRoot = transform.root;
			
			SceneName = MyRoot.gameObject.name;
			if ( Profile.IsLocalVarExist(gameObject.name + "_TimeCounter_", SceneName) )
			{
				_timeCounter =  Profile.LoadLocalVar<float>(gameObject.name + "_TimeCounter_", SceneName);
			}

			gzApplication.OnGameFocused += HandleOnGameFocused;
			gzApplication.OnGamePaused += HandleOnGamePaused;

			GameManager.OnLevelPaused += HandleOnLevelPaused;
		}

		void OnDestroy()
		{
			Profile.SaveLocalVar(gameObject.name + "_TimeCounter_", _timeCounter, SceneName);

			gzApplication.OnGameFocused -= HandleOnGameFocused;
			gzApplication.OnGamePaused -= HandleOnGamePaused;

			GameManager.OnLevelPaused -= HandleOnLevelPaused;
		}

		// Update is called once per frame
		void Update () {
			if(Time.timeScale != 0)
			{
				// Dividing by timeScale undoes game speed: at timeScale 0.5 a deltaTime of 0.01
				// adds 0.02. The zero check skips frozen time and avoids dividing by zero.
				_timeCounter += Time.deltaTime/Time.timeScale;
			}
		}

		void HandleOnGameFocused ( bool bFocus )
		{
			enabled = bFocus;
		}

		void HandleOnLevelPaused (RootObject level, bool bPause)
		{
			if(MyRoot == level.transform)
				enabled = !bPause;
		}

		void HandleOnGamePaused ( bool bPause )
		{
			enabled = !bPause;
		}
	}
}
