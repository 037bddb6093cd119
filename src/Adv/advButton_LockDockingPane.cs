/*
 * Button that, when clicked, toggles the lock state of its assigned docking pane and does nothing
 * if none is assigned.
 */
using PRIRATIX;
using UnityEngine;

namespace Adv 
{
	public class advButton_LockDockingPane : PRIRATIX.ButtonBase
    {
        [Tooltip("Панелька, которая блокируется-разблокируется.")]
	    public advDockingPane DockingPane;

	    protected override void OnClick()
	    {
	        if (DockingPane)
	        {
	            DockingPane.LockOrUnlock();
	        }
	    }
	}
}
