/*
 * Button that moves the assigned PageChange to the previous page, and does nothing if none is
 * assigned.
 */
using UnityEngine;

namespace PRIRATIX
{
    public class PageChange_ButtonPrev : ButtonBase
    {
        public PageChange PageChanger;

        protected override void OnClick()
        {
            if (PageChanger)
                PageChanger.PrevClick();
        }
    }
}
