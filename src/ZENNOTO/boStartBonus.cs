/*
 * Bonus chapter button. A finished bonus chapter opens the game-complete panel, and a finished
 * main game starts the bonus chapter. Otherwise it shows the not-available panel.
 */
using UnityEngine;

namespace ZENNOTO
{
	public class boStartBonus : PRIRATIX.ButtonBase 
	{	
		protected override void OnClick() 
		{
			Adv.advAction finish_bonus = Adv.advActionsManager.GetInstance().GetAction("Admissions_Left_Corridor", "FinishBonusChapter");
			if(finish_bonus && finish_bonus.GetExecuted())
			{
				PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.LoadPanel("GameComplete");
				return;
			}
			
			Adv.advAction action = Adv.advActionsManager.GetInstance().GetAction("Mothers_Table", "FinishMainGame");
			if(action && action.GetExecuted())
			{
				string lastLevelName = PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LastLevelName;
				// The last level is reused only if its name contains "Admission". Otherwise the
				// bonus starts at "Admissions_Entrance".
				if(string.IsNullOrEmpty(lastLevelName) || !lastLevelName.Contains("Admission"))
					lastLevelName = "Admissions_Entrance";
				
				PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.StartLevel(lastLevelName, true, false, true);
			}
			else
			{
				PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.LoadPanel("BonusConten_NotAvaible");
			}	
		}
	}
}
