/*
 * Opens "Deleted_Scenes" when the "bonus" cheat is on or the "FinishMainGame" action of
 * "Mothers_Table" has executed. Otherwise it opens the not-available panel, and a null action
 * counts as not finished.
 */
using UnityEngine;
using PRIRATIX;
using Adv;

namespace ZENNOTO
{
	public class boDeletedScenes : ButtonBase
	{
		protected override void OnClick ()
		{
            advAction mothersTable = advActionsManager.GetInstance().GetAction("Mothers_Table", "FinishMainGame");
			bool CheatOn = CheatsManager.Instance.GetCheatOn("bonus");
            if (CheatOn || (mothersTable && mothersTable.GetExecuted())) {
				SceneManager.Instance.LoadPanel("Deleted_Scenes");
			} else {
				SceneManager.Instance.LoadPanel("BonusConten_NotAvaible");
			}
		}
	}
}
