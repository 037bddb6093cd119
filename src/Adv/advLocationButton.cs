/*
 * Map button for one location, named after that location. On start it enables itself when the
 * location was visited or the "Map" cheat is on, and it toggles its "Current" and "Available"
 * child markers. On click it starts that level, or unloads the scene holding the button when the
 * level is already current.
 */
using UnityEngine;

namespace Adv
{
    public class advLocationButton : PRIRATIX.ButtonBase
    {
        public advLocationButton()
        {
        }

        // Use this for initialization
	    void Start () 
	    {
		    // Looks up the location by this object's name; when the location or the UIButton is
		    // missing, an error is logged and the markers are left as they are.
		    base.Start();

		    advLocation l = PRIRATIX.SingletonMB<advMap>.Instance.GetLocation(gameObject.name);
		    if(l == null)
		    {
			    Debug.LogError("advLocationButton: " + gameObject.name + ". Location not found on map!");
			    return;
		    }
		    UIButton b = gameObject.GetComponent<UIButton>();
		    if(b == null)
		    {
			    Debug.LogError("advLocationButton: " + gameObject.name + ". UIButton component not found!");
			    return;
		    }
		    b.isEnabled = l.IsVisited || PRIRATIX.SingletonMB<PRIRATIX.CheatsManager>.Instance.GetCheatOn("Map");

		    GameObject CurrentObject = null;
		    GameObject AvailableObject = null;
		    foreach(Transform t in transform)
		    {
			    GameObject o = t.gameObject;
			    if(o.name == "Current")
				    CurrentObject = o;
			    else if(o.name == "Available")
				    AvailableObject = o;

		    }
		    if(CurrentObject != null)
			    CurrentObject.SetActive(l == advMap.CurrentMainLocation);
		    if(AvailableObject != null)
		    {
			    // The available marker reflects the ready actions from the last location update
			    // and is always hidden at Expert difficulty.
			    AvailableObject.SetActive(l.ReadyActions.Count > 0);
				if (PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.GetDifficulty() == PRIRATIX.GameManager.GameDifficulty.Expert) {
					AvailableObject.SetActive(false);
                }
		    }

	    }

        protected override void OnClick()
        {
			string NewLocationName = gameObject.name;

			if (PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance == null)
				return;
			// Clicking the current level's button unloads the scene this button belongs to instead
			// of starting the level again.
			if (PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.GetCurrentLevelName() != NewLocationName)
			{
				PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.StartLevel(NewLocationName, true, false, false);
			}
			else
			{
				PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.UnloadScene(PRIRATIX.SceneManager.GetSceneName(transform), false);
			}
        }
    }
}
