/*
 * Debug shortcut that starts the level named after the clicked button, after resetting the
 * profile, marking it as named and rebuilding inventory visuals.
 */
using UnityEngine;

public class DebugPanel : MonoBehaviour {
	public void StartLocationClick(GameObject button) {
		if (button == null) return;
		string lvlName = button.name;
		PRIRATIX.Profile.Reset();
		PRIRATIX.Profile.SaveGlobalVar("ProfileNamed", true);
		Adv.advInventoryItemsVisualContainer.GetInstance().CreateVisualItems();
		PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.StartLevel(lvlName, true, false, true); 
	}
}
