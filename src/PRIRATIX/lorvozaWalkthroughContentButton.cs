/*
 * Contents button that finds and keeps a lorvozaWalkthrough when none is assigned, then asks it to
 * show the chapter list.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class lorvozaWalkthroughContentButton : ButtonBase
	{
		[Tooltip("lorvozaWalkthrough.")]
		public lorvozaWalkthrough WalkhtroughLORVOZA;

		protected override void OnClick()
		{
			if(!WalkhtroughLORVOZA)
				WalkhtroughLORVOZA = Object.FindObjectOfType<lorvozaWalkthrough>();
			
			if(WalkhtroughLORVOZA)
				WalkhtroughLORVOZA.ContentClick();
		}
	}
}
