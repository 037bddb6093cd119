/*
 * Opens the "Bonus_TF2" panel when the "bonus" cheat is on or the "FinishMainGame" action of
 * "Mothers_Table" has executed. Otherwise it opens the not-available panel.
 */
using UnityEngine;
using PRIRATIX;
using Adv;

namespace ZENNOTO
{
	public class boBadOmenTwo : ButtonBase
	{

		protected override void OnClick ()
		{
            advAction mothersTable = advActionsManager.GetInstance().GetAction("Mothers_Table", "FinishMainGame");
			bool CheatOn = CheatsManager.Instance.GetCheatOn("bonus");
            // A null action lookup counts as not finished.
            if (CheatOn || (mothersTable && mothersTable.GetExecuted())) {
				SceneManager.Instance.LoadPanel("Bonus_TF2");
			} else {
				SceneManager.Instance.LoadPanel("BonusConten_NotAvaible");
			}
		}
	}
}
