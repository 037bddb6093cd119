/*
 * Disables a collection mode button while its own mode is the selected one. It listens to the
 * parent CollectionVisual's OnModeSelected event between OnEnable and OnDisable. With
 * AlwaysVisible off, the button hides itself at Start if its collection has nothing collected yet.
 */
using UnityEngine;

namespace ZENNOTO
{
	public class boCollectionModeButton : MonoBehaviour 
	{
		public bool AlwaysVisible = true;

		private void OnEnable()
		{
			PRIRATIX.CollectionVisual visual = GetComponentInParent<PRIRATIX.CollectionVisual>();
			if(visual)
				visual.OnModeSelected += HandleOnModeSelected;
		}
		
		private void OnDisable()
		{
			PRIRATIX.CollectionVisual visual = GetComponentInParent<PRIRATIX.CollectionVisual>();
			if(visual)
				visual.OnModeSelected -= HandleOnModeSelected;
		}
		
		private void Start()
		{
			if(!AlwaysVisible)
			{
				PRIRATIX.CollectionMode mode = GetComponent<PRIRATIX.CollectionMode>();
				if(mode && mode.collection)
				{
					gameObject.SetActive(mode.collection.GetAllCollectedItems().Count > 0);
				}
			}
		}

		private void HandleOnModeSelected(PRIRATIX.CollectionMode selectedMode)
		{
			PRIRATIX.CollectionMode mode = GetComponent<PRIRATIX.CollectionMode>();
			// False when this object has no CollectionMode, so such buttons stay enabled on every
			// selection.
			bool bSelected = mode && mode == selectedMode;
			SetEnabled(!bSelected);
		}

		public void SetEnabled(bool bEnabled)
		{
			UIButton[] buttons = GetComponents<UIButton>();
			foreach (UIButton button in buttons)
			{
				button.isEnabled = bEnabled;
			}
		}
	}
}
