using UnityEngine;
using System.Collections;

namespace ZENNOTO
{
	public class boCreateProfilePanel : MonoBehaviour 
	{
		private IEnumerator Start()
		{
			// During tests the create-profile button is pressed, as the main menu presses Start,
			// once the button has written the default name into its label.
			if(PRIRATIX.SingletonMB<PRIRATIX.TestsManager>.Instance.IsTestsStarted)
			{
				boCreateProfile btn = FindObjectOfType<boCreateProfile>();
				while(string.IsNullOrEmpty(btn.ProfileNameObject.GetComponent<UILabel>().text))
				{
					yield return null;
				}
				btn.Click();
			}
		}
	}
}
