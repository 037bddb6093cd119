/*
 * A button that calls OnPrevButton on an inventory view, which it finds in the scene after a menu
 * load when none was assigned.
 */
using PRIRATIX;
using UnityEngine;

namespace Adv
{
	public class advInventoryPrevButton : ButtonBase
	{
		public advInventoryVisual_Base VisualInventory;
		
		protected void OnEnable()
		{
			base.OnEnable();
			MenuComparer.OnMenuLoaded += OnMenuLoaded;
		}
		
		protected void OnDisable()
		{
			MenuComparer.OnMenuLoaded -= OnMenuLoaded;
			base.OnDisable();
		}
		
		private void OnMenuLoaded()
		{
			// The search runs only while no view is assigned and the gameplay menu manager and its
			// comparer exist.
			if (SingletonMB<advGameplayMenuManager>.Instance && SingletonMB<advGameplayMenuManager>.Instance.GetMenuComparer() && VisualInventory == null)
			{
				advInventoryVisual_Base visMenu = FindObjectOfType<advInventoryVisual_Base>();
				if (visMenu)
				{
					VisualInventory = visMenu;
				}
			}
		}
		
		protected override void OnClick()
		{
			if (VisualInventory)
			{
				VisualInventory.OnPrevButton();
			}
		}
	}
}
