/*
 * When the map-found action executes, saves the global "MapFounded" flag, refreshes the gameplay
 * menu's map button if a menu exists, and starts the "Map" tutorial outside Expert difficulty. It
 * listens only while enabled.
 */
using UnityEngine;

using Adv;
using PRIRATIX;

namespace ZENNOTO {
	public class SistersCorridor02 : MonoBehaviour
	{
		public advActionMB MapFoundAction;

		void OnEnable()
		{
			advActionsManager.OnActionExecute += OnActionExecute;

		}
		
		void OnDisable()
		{
			advActionsManager.OnActionExecute -= OnActionExecute;
		}

		void OnActionExecute (advAction action)
		{
			if(MapFoundAction != null && action == MapFoundAction.Action) {
				Profile.SaveGlobalVar<bool>("MapFounded", true, false);
				boGameplayMenu gpMenu = FindObjectOfType<boGameplayMenu>();
				if(gpMenu != null) {
					gpMenu.UpdateMapButtonState();
				}

				if(GameManager.Instance.GetDifficulty() != GameManager.GameDifficulty.Expert){
					TutorialsManager.GetInstance().TutorialStart("Map");
				}
			}
		}

		// Use this for initialization
		void Start ()
		{		
		}
	}
}
