/*
 * The first time the window opens, it shows the first-launch text and hides the checkbox. Later
 * openings show the other text with the checkbox.
 */
using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
	public class boFigurineNotification : MonoBehaviour
	{
		public GameObject TextFirstLaunch;	//Под эти объекты можно подложить различные спрайты для скринридера
		public GameObject TextNextLaunch;
		public UIToggle CheckboxNotification;
		public Collection collection;	

		//Вызывается при открытии окна
		void Start ()
		{
			// Only the existence of this variable marks a prior opening, and the false value saved
			// next is never read here.
			bool firstLaunch = (Profile.IsGlobalVarExist("_Figurine_Notofication_Enabled", false) == false);
			Profile.SaveGlobalVar<bool>("_Figurine_Notofication_Enabled", false, false);

			if(TextFirstLaunch) {
				TextFirstLaunch.SetActive(firstLaunch);
			}
			
			if(TextNextLaunch) {
				TextNextLaunch.SetActive(!firstLaunch);
			}

			if(CheckboxNotification) {
				CheckboxNotification.gameObject.SetActive(!firstLaunch);
			}
		}
		
		void OnDestroy()
		{
			if(CheckboxNotification && collection) {
				// On close, the checkbox value becomes the collection's notification setting,
				// provided both objects are set.
				collection.IsNotificationEnabled = CheckboxNotification.value;
			}
		}
	}
}
