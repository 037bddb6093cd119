/*
 * Opens the Zoom view when the object named drag_SS_scissors is dragged onto it, moving the
 * dragged object into the zoom until the drag ends. Drag events arrive through DragableObject's
 * static broadcasts, subscribed while enabled; the hit tester is created from Zoom in OnEnable, so
 * without Zoom no zoom opens. Starting a drag of drag_SS_jingle runs the first action named
 * Close_Zoom in the scene, and every drag start clears bZoomOpened.
 */
using System;
using UnityEngine;
using PRIRATIX;
using Adv;
using I2.Loc;
using DG.Tweening;
using Minigames;
using ZENNOTO;

public class SecretarieAHO : AHOController
{
    public advActionMB Zoom;
    private HitTester hitTester = null;
    private bool bZoomOpened = false;

    /// <summary>
    /// Hides rather than overrides the base method, so base.OnEnable is called by hand.
    /// </summary>
    protected new void OnEnable()
    {
        base.OnEnable();
        DragableObject.OnDragStartBroadcast += OnDragStart;
        DragableObject.OnDragMoveBroadcast += OnDragMove;
        DragableObject.OnDragEndBroadcast += OnDragEnd;

        if (Zoom != null)
        {
            hitTester = new HitTester(Zoom.gameObject, null);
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
        if ((bool)dragable && dragable.gameObject.name == "drag_SS_jingle")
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
        bZoomOpened = false;
    }

    void OnDragMove(DragableObject dragable)
    {
        if (!bZoomOpened && (bool)dragable && dragable.gameObject.name == "drag_SS_scissors" && hitTester != null)
        {
            Vector2 pos = Camera.main.WorldToScreenPoint(dragable.transform.position);
            if (hitTester.HitTest(pos, 0f))
            {
                if (Zoom.Action != null)
                {
                    Zoom.Action.OnExecuted();
                    // Prevents re-running the zoom action on later move events of the same drag.
                    bZoomOpened = true;
                    boCommon.MoveObjectFromMainLocationToZoom(dragable.gameObject);
                }
            }
        }
    }

    void OnDragEnd(DragableObject dragable)
    {
        if ((bool)dragable && dragable.gameObject.name == "drag_SS_scissors")
        {
            boCommon.MoveObjectFromZoomToMainLocation(dragable.gameObject);
        }
    }
}
