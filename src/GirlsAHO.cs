/*
 * Reacts to the static DragableObject drag broadcasts while enabled. Starting to drag the object
 * named drag_MG_chalk_1 runs the action of the first advActionMB named Close_Zoom found in the
 * scene. Moving drag_MG_fiddle over the Zoom object's screen area runs Zoom's action and moves the
 * fiddle into the zoom view; releasing the fiddle moves it back. bZoomOpened, cleared at every
 * drag start, keeps the zoom from opening more than once per drag.
 */
using UnityEngine;
using PRIRATIX;
using Minigames;
using ZENNOTO;
using Adv;


public class GirlsAHO : AHOController {
	public advActionMB Zoom;

	private HitTester hitTester;
	private bool bZoomOpened = false;


	protected void OnEnable()
	{
		base.OnEnable ();

		DragableObject.OnDragStartBroadcast += OnDragStart;		
		DragableObject.OnDragMoveBroadcast += OnDragMove;
		DragableObject.OnDragEndBroadcast += OnDragEnd;	

		if (Zoom != null)
		{
			hitTester = new HitTester(Zoom.gameObject, null);
		}
	}
	
	protected void OnDisable()
	{
		base.OnDisable ();

		// The handlers sit on static events, so they must be removed here or the events keep
		// calling this component.
		DragableObject.OnDragStartBroadcast -= OnDragStart;		
		DragableObject.OnDragMoveBroadcast -= OnDragMove;
		DragableObject.OnDragEndBroadcast -= OnDragEnd;	
	}
	
	void OnDragStart(DragableObject obj)
	{	
		if(obj && obj.gameObject.name == "drag_MG_chalk_1")
		{
			advActionMB[] advActions = FindObjectsOfType<advActionMB>();
			foreach(advActionMB ret in advActions)
			{
				if(ret.Name == "Close_Zoom")
				{
					ret.Action.OnExecuted();
					break;
				}
				
			}
		}
		bZoomOpened = false;
	}

	void OnDragMove(DragableObject dragable)
	{
		if(!bZoomOpened)
		{
			if (dragable && dragable.gameObject.name == "drag_MG_fiddle")
			{
				if (hitTester!=null)
				{
					Vector2 draggedViewPosition = Camera.main.WorldToScreenPoint(dragable.transform.position);
					if(hitTester.HitTest (draggedViewPosition)
					   && Zoom.Action != null)
					{
						Zoom.Action.OnExecuted ();
						bZoomOpened = true;
						boCommon.MoveObjectFromMainLocationToZoom(dragable.gameObject);
					}
				}
			}
		}
	}

	void OnDragEnd(DragableObject dragable)
	{
		
		if (dragable && dragable.gameObject.name == "drag_MG_fiddle")
		{
			boCommon.MoveObjectFromZoomToMainLocation(dragable.gameObject);
		}
	}
}
