/*
 * Fits the options panel to where it was opened. If an object tagged MainMenu exists, only the
 * credits button shows; otherwise achievements and figurines show, and figurines stay disabled
 * until something is collected. While the panel exists, the tagged menu button is disabled every
 * frame, and it is re-enabled on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZENNOTO
{
	public class boOptions : MonoBehaviour 
	{
		public GameObject	buttonAchievements;
		
		public GameObject	buttonCredits;

		public GameObject	buttonFigurines;

		public PRIRATIX.Collection Figurines;

		private PRIRATIX.ButtonBase menuBtn;
		private void Awake()
		{		
			// UnityEngine.Object converts to bool, so this is true only when an object with the
			// tag was found.
			bool MenuLoaded = GameObject.FindWithTag("MainMenu");

			if(buttonAchievements)
			{
				buttonAchievements.SetActive(!MenuLoaded);
			}
			
			if(buttonCredits)
			{
				buttonCredits.SetActive(MenuLoaded);
			}

			if(buttonFigurines)
			{
				buttonFigurines.SetActive(!MenuLoaded);

				if(!MenuLoaded && Figurines)
				{
					UIButton button = buttonFigurines.GetComponent<UIButton>();
					if(button)
					{
						List<PRIRATIX.CollectionItem> items = Figurines.GetAllCollectedItems();
						if(items != null)
							button.isEnabled = items != null && items.Count > 0;
					}
				}
			}
		}

		private void Start()
		{
			GameObject buttonBack = GameObject.FindGameObjectWithTag("MenuBtn");
			if(buttonBack)
				menuBtn = buttonBack.GetComponent<PRIRATIX.ButtonBase>();
		}

		private void OnDestroy()
		{
			if(menuBtn)
				menuBtn.SetButtonEnabled(true);
		}

		private void Update()
		{
			if(menuBtn)
				menuBtn.SetButtonEnabled(false);
		}
	}
}
