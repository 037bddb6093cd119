/*
 * Base for test components that register with TestsManager in Awake; StartTest clears the result
 * before OnStartTest, and EndTest runs OnEndTest and then CheckResults.
 */
using UnityEngine;

namespace PRIRATIX {
	public class TestBase : MonoBehaviour
	{
		protected bool _isSuccess = false;
		
		public string TestName = string.Empty;
		
		public bool IsSuccess
		{
			get { return _isSuccess; }
		}
		
		// Use this for initialization
		void Awake()
		{
			SingletonMB<TestsManager>.Instance.AddTest(this);
		}
		
		protected virtual void OnStartTest()
		{
			
		}

		public void StartTest()
		{
			_isSuccess = false;
			OnStartTest();
		}
		
		protected virtual void OnEndTest()
		{
			
		}

		public void EndTest()
		{
			OnEndTest();
			CheckResults();
		}
		
		public virtual void CheckResults()
		{
			// Subclasses that do not override this pass whenever EndTest is called.
			_isSuccess = true;
		}
		
		public virtual void DetailedReport(UILabel label)
		{
			
		}
	}
}
