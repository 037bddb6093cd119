/*
 * Runs the zoom_pipes action when the object named drag_SB_candle is dragged over that object,
 * then carries the dragged object into the zoom until it is released. The handlers hang on
 * DragableObject's static drag broadcasts while the component is enabled, and the hit tester built
 * from zoom_pipes in OnEnable tests each move. bZoomOpened limits this to once per drag, and a
 * drag of drag_SB_kran runs the first Close_Zoom action found in the scene.
 */
using System;
using UnityEngine;
using PRIRATIX;
using Adv;
using I2.Loc;
using DG.Tweening;
using Minigames;
using ZENNOTO;

public class BathroommAHO : AHOController
{
    private HitTester hitTester = null;
    private bool bZoomOpened = false;
    public advActionMB zoom_pipes;

    /// <summary>
    /// Calls base.OnEnable first because this method hides the base one instead of overriding it.
    /// </summary>
    protected new void OnEnable()
    {
        base.OnEnable();
        DragableObject.OnDragStartBroadcast += OnDragStart;
        DragableObject.OnDragMoveBroadcast += OnDragMove;
        DragableObject.OnDragEndBroadcast += OnDragEnd;

        if (zoom_pipes != null)
        {
            hitTester = new HitTester(zoom_pipes.gameObject, null);
        }
    }

    protected new void OnDisable()
    {
        base.OnDisable();
        DragableObject.OnDragStartBroadcast -= OnDragStart;
        DragableObject.OnDragMoveBroadcast -= OnDragMove;
        DragableObject.OnDragEndBroadcast -= OnDragEnd;
    }

    void OnDragStart(DragableObject dragable)
    {
        if ((bool)dragable && dragable.gameObject.name == "drag_SB_kran")
        {
            advActionMB[] array = FindObjectsOfType<advActionMB>();
            foreach (advActionMB item in array)
            {
                if (item.Name == "Close_Zoom")
                {
                    item.Action.OnExecuted();
                    break;
                }
            }
        }
        // Cleared on any drag start, whatever is dragged, so the next drag can open the zoom
        // again.
        bZoomOpened = false;
    }

    void OnDragMove(DragableObject dragable)
    {
        if (!bZoomOpened && (bool)dragable && dragable.gameObject.name == "drag_SB_candle" && hitTester != null)
        {
            Vector2 pos = Camera.main.WorldToScreenPoint(dragable.transform.position);
            if (hitTester.HitTest(pos, 0f))
            {
                if (zoom_pipes.Action != null)
                {
                    zoom_pipes.Action.OnExecuted();
                    bZoomOpened = true;
                    boCommon.MoveObjectFromMainLocationToZoom(dragable.gameObject);
                }
            }
        }
    }

    void OnDragEnd(DragableObject dragable)
    {
        if ((bool)dragable && dragable.gameObject.name == "drag_SB_candle")
        {
            boCommon.MoveObjectFromZoomToMainLocation(dragable.gameObject);
        }
    }
}
