using PRIRATIX;
using UnityEngine;

namespace Adv
{
    public class advDiaryButton : PRIRATIX.ButtonBase
    {
        protected override void OnClick()
        {
            // An already open diary blocks opening a second one.
            GameObject txt = GameObject.FindGameObjectWithTag("Diary");
			if (txt)
			{
				return;
			}

			string currentChapterName = PRIRATIX.GameManager.Instance.GetCurrentChapterName();
			// An empty chapter name (no current level) loads no diary panel; the cursor is still
			// reset.
			if (currentChapterName != string.Empty)
			{
				PRIRATIX.SceneManager.Instance.LoadPanel("Diary_" + currentChapterName);
			}

            PRIRATIX.PlayerCursor.ResetCursor();
        }
    }
}
