/*
 * Map button: unless gameplay is locked, it refreshes the map for the current main location, opens
 * the Map_ panel for that location's chapter and resets the cursor; with no current location, it
 * logs an error instead.
 */
using PRIRATIX;
using UnityEngine;

namespace Adv 
{
    public class advMapButton : PRIRATIX.ButtonBase
    {
        protected override void OnClick()
		{
			if (PRIRATIX.GameManager.Instance.LockGameplay)
			{
				return;
			}

			if (advMap.CurrentMainLocation == null)
			{
				Debug.LogError("CurrentMainLocation on Map == null!");
				return;
			}

			advMap.Instance.UpdateLocations(advMap.CurrentMainLocation);

			string classifier = PRIRATIX.GameManager.Instance.GetChapterName(advMap.CurrentMainLocation.Name);
			SceneManager.Instance.LoadPanel("Map_" + classifier);

            PRIRATIX.PlayerCursor.ResetCursor();
        }
    }
}
