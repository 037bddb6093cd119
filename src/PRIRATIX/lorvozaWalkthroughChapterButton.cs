/*
 * Chapter-list button. On click, it uses its assigned lorvozaWalkthrough, or finds one in the
 * scene and keeps it, then passes itself so the walkthrough can read Chapter. The walkthrough
 * writes the chapter name into Label.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class lorvozaWalkthroughChapterButton : ButtonBase
	{
		[Tooltip("lorvozaWalkthrough.")]
		public lorvozaWalkthrough WalkhtroughLORVOZA;
		[Tooltip("Номер главы по порядку, начиная с 0.")]
		public int Chapter;
		[Tooltip("Объект, на котором выводится название главы.")]
		public GameObject Label;

		protected override void OnClick()
		{
			if(!WalkhtroughLORVOZA)
				WalkhtroughLORVOZA = Object.FindObjectOfType<lorvozaWalkthrough>();
			
			if(WalkhtroughLORVOZA)
				WalkhtroughLORVOZA.ChapterClick(this);
		}
	}
}
