/*
 * Mirrors a collection's notification flag in a toggle. Awake copies the flag into the toggle, and
 * OnDestroy writes the toggle's value back. Changes made on the checkbox are therefore stored only
 * when the object is destroyed.
 */
using UnityEngine;

namespace ZENNOTO
{
	/// <summary>
	/// Checkbox figurines notification.
	/// </summary>
	[RequireComponent(typeof(UIToggle))]
	public class boCheckboxFigurinesNotification : PRIRATIX.ButtonBase 
	{	
		public PRIRATIX.Collection FigurinesCollection;

		private void Awake()
		{
			// Awake base.
			base.Awake();

			// Get toggle component.
			if(FigurinesCollection == null)
			{
				Debug.LogError("FigurinesCollection == null");
			}
			else
			{
				UIToggle toggle = GetComponent<UIToggle>();
				toggle.value = FigurinesCollection.IsNotificationEnabled;
			}
		}

		private void OnDestroy()
		{
			if(FigurinesCollection == null)
			{
				Debug.LogError("FigurinesCollection == null");
			}
			else
			{
				UIToggle toggle = GetComponent<UIToggle>();
				FigurinesCollection.IsNotificationEnabled = toggle.value;
			}

			base.OnDestroy();
		}
	}
}
