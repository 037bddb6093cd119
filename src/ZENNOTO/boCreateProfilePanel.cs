using UnityEngine;

namespace ZENNOTO
{
	public class boCreateProfilePanel : MonoBehaviour 
	{
		private void Start()
		{
			// During tests the create-profile button is pressed, as the main menu presses Start.
			if(PRIRATIX.SingletonMB<PRIRATIX.TestsManager>.Instance.IsTestsStarted)
			{
				boCreateProfile btn = FindObjectOfType<boCreateProfile>();
				btn.Click();
			}
		}
	}
}
