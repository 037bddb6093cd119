/*
 * Passes a gamepad next-click to the inventory and ignores further clicks until the returned delay
 * has counted down in Update.
 */
using UnityEngine;

using PRIRATIX;

namespace Adv
{
	public class advInventoryNextButtonGamepad : ButtonBase 
	{
		public advInventoryVisual_Gamepad InventoryVisual;
		protected override void OnClick()
		{
			if( WaitTime > 0)
				return;
			
			if( InventoryVisual)
			{
				WaitTime = InventoryVisual.OnGamepadNext();
			}
		}

		float WaitTime = 0;

		void Update()
		{
			if( WaitTime > 0)
			{
				WaitTime -= Time.deltaTime;
			}
		}


	}
}
