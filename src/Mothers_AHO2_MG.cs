/*
 * Slider minigame that skips the base win check while Sliders is empty.
 */
using UnityEngine;

using PRIRATIX;
using Minigames;
using ZENNOTO;
using Adv;


public class Mothers_AHO2_MG : SliderController {

	protected override void CheckWinState ()
	{	
		if (Sliders.Count > 0) {
			base.CheckWinState ();
		}
	}
}
