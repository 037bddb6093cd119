/*
 * Edits a hidden-object mode choice through a toggle. The toggle is backed by an action looked up
 * by scene name and action name. On destroy, the inverse of the toggle is stored on the action and
 * reported to the actions manager.
 */
using UnityEngine;

namespace ZENNOTO
{
	/// <summary>
	/// Checkbox hidden object mode.
	/// </summary>
	[RequireComponent(typeof(UIToggle))]
	public class boCheckboxHOMode : PRIRATIX.ButtonBase 
	{	
		public string 		HOModeSelectActionName = string.Empty;
		public string 		HOModeSelectActionSceneName = string.Empty;

		private void Awake()
		{
			// Awake base.
			base.Awake();
			
			Adv.advAction hoModeSelectAction = Adv.advActionsManager.GetInstance().GetAction(HOModeSelectActionSceneName, HOModeSelectActionName);
			
			// Get toggle component.
			if(hoModeSelectAction == null)
			{
				Debug.LogError("hoModeSelectAction == null");
			}
			else
			{
				UIToggle toggle = GetComponent<UIToggle>();
				// Inverted mapping: the toggle reads as checked while the action has not been
				// executed.
				toggle.value = !hoModeSelectAction.GetExecuted();
			}
		}
		
		private void OnDestroy()
		{
			Adv.advAction hoModeSelectAction = Adv.advActionsManager.GetInstance().GetAction(HOModeSelectActionSceneName, HOModeSelectActionName);
			
			if(hoModeSelectAction == null)
			{
				Debug.LogError("hoModeSelectAction == null");
			}
			else
			{
				UIToggle toggle = GetComponent<UIToggle>();
				hoModeSelectAction.SetExecuted(!toggle.value);
				Adv.advActionsManager.GetInstance().ActionExecuted(hoModeSelectAction);
			}
			
			base.OnDestroy();
		}
	}
}
