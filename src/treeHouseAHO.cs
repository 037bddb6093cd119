/*
 * While enabled, routes the static drag broadcasts to two zoom targets. Starting to drag
 * drag_MTH_Piece_1 or drag_MTH_Piece_2 runs the action of the first advActionMB named Close_Zoom
 * found in the scene. During a move, the three piece objects open ZoomMG over its screen area and
 * drag_MTH_scoop opens ZoomCoffer over its own; an opening runs the target's action and moves the
 * dragged object into the zoom view. bZoomOpened, cleared at each drag start, allows one opening
 * per drag. Releasing the scoop or drag_MTH_piece moves it back to the main location.
 */
using UnityEngine;

using PRIRATIX;
using Minigames;
using ZENNOTO;
using Adv;

public class TreeHouseAHO : AHOController {

	/// <summary>
	/// One hit tester per zoom target, built in OnEnable only when that target is assigned; a null
	/// tester disables its check.
	/// </summary>
	HitTester ZoomCoffer_hitTester, ZoomMG_hitTester;
	private bool bZoomOpened = false;


	public advActionMB ZoomCoffer;
	public advActionMB ZoomMG;


	protected void OnEnable()
	{
		base.OnEnable ();

		DragableObject.OnDragStartBroadcast += OnDragStart;		
		DragableObject.OnDragMoveBroadcast += OnDragMove;
		DragableObject.OnDragEndBroadcast += OnDragEnd;	

		if (ZoomCoffer != null)
		{
			ZoomCoffer_hitTester = new HitTester(ZoomCoffer.gameObject, null);
		}
		if (ZoomMG != null)
		{
			ZoomMG_hitTester = new HitTester(ZoomMG.gameObject, null);
		}
	}
	
	protected void OnDisable()
	{
		base.OnDisable ();

		DragableObject.OnDragStartBroadcast -= OnDragStart;		
		DragableObject.OnDragMoveBroadcast -= OnDragMove;
		DragableObject.OnDragEndBroadcast -= OnDragEnd;	
	}
	
	void OnDragStart(DragableObject obj)
	{	
		if((obj && obj.gameObject.name == "drag_MTH_Piece_2")
		   || obj.gameObject.name == "drag_MTH_Piece_1")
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
		if (dragable != null)
		{
			if(!bZoomOpened)
			{
				if(dragable.gameObject.name == "drag_MTH_Piece_1"
				   || dragable.gameObject.name == "drag_MTH_Piece_2"
				   || dragable.gameObject.name == "drag_MTH_piece")
				{
					if (ZoomMG_hitTester!=null)
					{
						// The world position is converted to screen pixels to test against the
						// target's area.
						Vector2 draggedViewPosition = Camera.main.WorldToScreenPoint(dragable.transform.position);
						if(ZoomMG_hitTester.HitTest (draggedViewPosition)
						   && ZoomMG.Action != null)
						{
							ZoomMG.Action.OnExecuted ();
							bZoomOpened = true;
							boCommon.MoveObjectFromMainLocationToZoom(dragable.gameObject);
						}
					}
				}
			}
			// Checked after the pieces and also gated by bZoomOpened, so only one zoom opens per
			// drag.
			if(!bZoomOpened && dragable.gameObject.name == "drag_MTH_scoop")
			{
				if (ZoomCoffer_hitTester!=null)
				{
					Vector2 draggedViewPosition = Camera.main.WorldToScreenPoint(dragable.transform.position);
					if(ZoomCoffer_hitTester.HitTest (draggedViewPosition)
					   && ZoomCoffer.Action != null)
					{
						ZoomCoffer.Action.OnExecuted ();
						bZoomOpened = true;
						boCommon.MoveObjectFromMainLocationToZoom(dragable.gameObject);
					}
				}
			}
		}
	}

	void OnDragEnd(DragableObject dragable)
	{
		if (dragable && dragable.gameObject.name == "drag_MTH_scoop")
		{
			boCommon.MoveObjectFromZoomToMainLocation(dragable.gameObject);
		}
		if (dragable && dragable.gameObject.name == "drag_MTH_piece")
		{
			boCommon.MoveObjectFromZoomToMainLocation(dragable.gameObject);
		}
	}
}
