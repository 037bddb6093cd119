using UnityEngine;

namespace ZENNOTO
{
	public class boCreateProfilePanel : MonoBehaviour 
	{
		private void Start()
		{
			// During tests the create-profile button is looked up but never used.
			if(PRIRATIX.SingletonMB<PRIRATIX.TestsManager>.Instance.IsTestsStarted)
			{
				boCreateProfile btn = FindObjectOfType<boCreateProfile>();
			}
		}
	}
}
