/*
 * Start button that opens the game-complete panel once the main game is finished. It asks for a
 * profile name if none was given yet, and otherwise starts the game.
 */
using UnityEngine;

namespace ZENNOTO
{
	public class boStartBtn : PRIRATIX.ButtonBase 
	{	
		protected override void OnClick() 
		{
			Adv.advAction action = Adv.advActionsManager.GetInstance().GetAction("Mothers_Table", "FinishMainGame");
			if(action && action.GetExecuted())
			{
				PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.LoadPanel("GameComplete");
			}	
			else if(!PRIRATIX.Profile.IsGlobalVarExist("ProfileNamed"))
			{
				PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.LoadPanel("RenameProfile");
			}
			else
			{
				PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.StartGame();
			}
		}
	}
}
