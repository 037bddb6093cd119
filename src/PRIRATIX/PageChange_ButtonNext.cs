/*
 * Button that moves the assigned PageChange to the next page, and does nothing if none is
 * assigned.
 */
using UnityEngine;

namespace PRIRATIX
{
    public class PageChange_ButtonNext : ButtonBase
    {
        public PageChange PageChanger;


        protected override void OnClick()
        {
            if (PageChanger)
                PageChanger.NextClick();
        }
    } 
}
