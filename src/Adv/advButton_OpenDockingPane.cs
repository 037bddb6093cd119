/*
 * Button that toggles an assigned docking pane: a click closes it while it is opened or opening,
 * and otherwise opens it for DockingPaneStandTime seconds.
 */
using PRIRATIX;
using UnityEngine;

namespace Adv 
{
	public class advButton_OpenDockingPane : PRIRATIX.ButtonBase
    {
        [Tooltip("Панелька, которая открывается.")]
	    public advDockingPane DockingPane;
        [Tooltip("Время, на которое открывается панелька.")]
        public float DockingPaneStandTime = 10.0f;

	    protected override void OnClick()
	    {
	        if (DockingPane)
	        {
	            // Opening counts as open, so a second click during opening closes the pane instead
	            // of calling Open again.
	            if (DockingPane.State == advDockingPane.States.Opened || DockingPane.State == advDockingPane.States.Opening)
	            {
	                DockingPane.Close();
	            }
	            else
	            {
	                DockingPane.Open(DockingPaneStandTime);
	            }
	        }
	    }
	}
}
