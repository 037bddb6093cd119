/*
 * While enabled, listens to the static drag broadcasts and to the actions advActionsManager
 * executes. When an action named BoxOpen runs, drag_AR_shaver is deactivated. Dragging the object
 * named drag_AR_shaver over Move_Box's screen area runs Move_Box's action once per drag and moves
 * the object into the zoom view; releasing it moves it back to the main location.
 */
using UnityEngine;
using PRIRATIX;
using Minigames;
using ZENNOTO;
using Adv;

public class ReseptionAHO : AHOController {
	private const string BoxOpenActionName = "BoxOpen";
	
	private HitTester hitTester;
	private bool bZoomOpened = false;
	public advActionMB Move_Box;
	public GameObject drag_AR_shaver;
	
	protected void OnEnable()
	{
		base.OnEnable ();
		
		DragableObject.OnDragStartBroadcast += OnDragStart;		
		DragableObject.OnDragMoveBroadcast += OnDragMove;
		DragableObject.OnDragEndBroadcast += OnDragEnd;	
		advActionsManager.OnActionExecute += OnActionExecuteHandler;		
		if (Move_Box != null)
		{
			// Without Move_Box no HitTester is built, so drag moves never trigger its action.
			hitTester = new HitTester(Move_Box.gameObject, null);
		}
	}
	
	protected void OnDisable()
	{
		base.OnDisable ();
		
		DragableObject.OnDragStartBroadcast -= OnDragStart;		
		DragableObject.OnDragMoveBroadcast -= OnDragMove;
		DragableObject.OnDragEndBroadcast -= OnDragEnd;	
		advActionsManager.OnActionExecute -= OnActionExecuteHandler;		
	}
	
	void OnActionExecuteHandler(advAction action)
	{
		
		if(action != null )
			if(action.Name == BoxOpenActionName && drag_AR_shaver != null)
				drag_AR_shaver.SetActive(false);
	}
	
	void OnDragStart(DragableObject obj)
	{	
		// Cleared on every drag start, so each new drag may run Move_Box's action again.
		bZoomOpened = false;
	}
	
	void OnDragMove(DragableObject dragable)
	{
		if(!bZoomOpened)
		{
			if (dragable && dragable.gameObject.name == "drag_AR_shaver")
			{
				if (hitTester!=null)
				{
					Vector2 draggedViewPosition = Camera.main.WorldToScreenPoint(dragable.transform.position);
					if(hitTester.HitTest (draggedViewPosition)
					   && Move_Box.Action != null)
					{
						Move_Box.Action.OnExecuted ();
						bZoomOpened = true;
						boCommon.MoveObjectFromMainLocationToZoom(dragable.gameObject);
					}
				}
			}
		}
	}
	
	void OnDragEnd(DragableObject dragable)
	{
		
		if (dragable && dragable.gameObject.name == "drag_AR_shaver")
		{
			boCommon.MoveObjectFromZoomToMainLocation(dragable.gameObject);
		}
	}
}
