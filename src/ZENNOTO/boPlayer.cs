/*
 * Each time the main menu starts, shows or hides this object. It is visible when the profile has
 * been named, more than one profile exists, or the Debug cheat is on.
 */
using UnityEngine;

namespace ZENNOTO
{
	public class boPlayer : MonoBehaviour 
	{	
		private void Awake()
		{
			PRIRATIX.MainMenu.OnMainMenuStart += MainMenuStarted;
		}
		
		private void OnDestroy()
		{
			PRIRATIX.MainMenu.OnMainMenuStart -= MainMenuStarted;
		}
		
		private void MainMenuStarted()
		{		
			// количество профайлов
			int num_profiles = PRIRATIX.Profile.GetNumProfiles();
			// играли ли мы уже с этим именем
			bool bProfileNamed = PRIRATIX.Profile.IsGlobalVarExist("ProfileNamed");
			
			bool bVisible = bProfileNamed || num_profiles > 1;

			bVisible = bVisible || PRIRATIX.SingletonMB<PRIRATIX.CheatsManager>.Instance.GetCheatOn("Debug");

			gameObject.SetActive(bVisible);
		}
	}
}
