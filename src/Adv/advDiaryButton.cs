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
			// "NULL" is the chapter name meaning no diary panel is loaded; the cursor is still
			// reset.
			if (currentChapterName != "NULL")
			{
				PRIRATIX.SceneManager.Instance.LoadPanel("Diary_" + currentChapterName);
			}

            PRIRATIX.PlayerCursor.ResetCursor();
        }
    }
}
