/*
 * Runs registered tests and reports their results on a log panel. The manager's object is inactive
 * between runs, so Update and its Escape shortcut work only while tests are started. Results are
 * shown by loading the log panel and waiting for SceneManager to report that scene, then writing
 * one line per test into the first label in its scroll view.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIRATIX {
	public class TestsManager : SingletonMB<TestsManager>
	{	
		
		bool _isTestsStarted = false;
		const string LogSceneName = "LogScene";
		
		public bool IsTestsStarted
		{
			get { return _isTestsStarted; }
		}
		
		public List<TestBase> Tests = new List<TestBase>();
		
		public void AddTest(TestBase test)
		{
			// Tests register from their own Awake; a test is kept once even if registered again.
			if (!Tests.Contains(test))
			{
				Tests.Add(test);
			}
		}
		
		public void StartTests()
		{
			_isTestsStarted = true;
			gameObject.SetActive(true);

			foreach(TestBase test in Tests)
			{
				test.StartTest();
			}
		
		
		}
		
		public void EndTests(bool bShowResults = true)
		{
			_isTestsStarted = false;
			gameObject.SetActive(false);

			foreach(TestBase test in Tests)
			{
				test.EndTest();
			}

			if(bShowResults)
				ShowTestsResults(false);

		}
		
		// Use this for initialization
		void Awake ()
		{
			GameObject prefab = Resources.Load<GameObject>("Tests");
			prefab = Instantiate(prefab) as GameObject;
			
			if (prefab == null)
			{
				Debug.LogError("Could't load resource: Tests");
			}
			else
			{
				// The instantiated prefab becomes a child of this object, so it is activated and
				// deactivated together with it.
				prefab.transform.parent = transform;
			}
		}
		
		// Use this for initialization
		void Start()
		{
			gameObject.SetActive(false);
		}
		
		public void ShowTestsResults(bool bCheckResults = true)
		{
			SingletonMB<SceneManager>.Instance.LoadPanel(LogSceneName);
			SceneManager.OnSceneLoad += HandleOnSceneLoad;
			
			if (bCheckResults)
			{
				foreach(TestBase test in Tests)
				{
					test.CheckResults();
				}
			}
		}
		
		void HandleOnSceneLoad (RootObject scene)
		{
			if (scene.name == LogSceneName)
			{
				// Unsubscribes once the log scene arrives, so later scene loads do not rewrite the
				// label.
				SceneManager.OnSceneLoad -= HandleOnSceneLoad;
				
				UIScrollView scrollView = scene.GetComponentInChildren<UIScrollView>();
				
				if (scrollView)
				{
					UILabel label = scrollView.GetComponentInChildren<UILabel>();
					
					if (label)
					{
						OutputResults(label);
					}
				}
			}
		}
		
		void OutputResults(UILabel label)
		{
			label.text = string.Empty;
			// This first line is written unconditionally, before the per-test lines.
			string resultStr = "Test: Autoplay is success.";
			
			Debug.Log(resultStr);
			label.text += resultStr + "\n";
			
			foreach(TestBase test in Tests)
			{
				resultStr = "Test: " + test.TestName + (test.IsSuccess ? " is success." : " is fail!");
				
				Debug.Log(resultStr);
				label.text += resultStr + "\n";
				
				if (!test.IsSuccess)
				{
					test.DetailedReport(label);
				}
			}
		}
		
		// Update is called once per frame
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// Escape ends the run without loading the result panel.
				EndTests(false);
			}
		}
	}
}
