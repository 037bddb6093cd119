/*
 * Runs the Move_MedBoxZoom action once per drag when the object named drag_MTR_wipe_wet passes
 * over it, and moves that object into the zoom until the drag ends. Handlers are attached to
 * DragableObject's static drag broadcasts in OnEnable, which also creates the hit tester when
 * Move_MedBoxZoom is set; OnDisable detaches them. Dragging drag_MTR_ruchka runs the first
 * Close_Zoom action found in the scene.
 */
using System;
using UnityEngine;
using PRIRATIX;
using Adv;
using I2.Loc;
using DG.Tweening;
using Minigames;
using ZENNOTO;

public class TrunkTwoAHO : AHOController
{
    private HitTester hitTester = null;
    private bool bZoomOpened = false;
    public advActionMB Move_MedBoxZoom;

    protected new void OnEnable()
    {
        base.OnEnable();
        DragableObject.OnDragStartBroadcast += OnDragStart;
        DragableObject.OnDragMoveBroadcast += OnDragMove;
        DragableObject.OnDragEndBroadcast += OnDragEnd;

        if (Move_MedBoxZoom != null)
        {
            hitTester = new HitTester(Move_MedBoxZoom.gameObject, null);
        }
    }

    /// <summary>
    /// As with OnEnable, this hides the base method, so the base call is needed to keep its
    /// teardown.
    /// </summary>
    protected new void OnDisable()
    {
        base.OnDisable();
        DragableObject.OnDragStartBroadcast -= OnDragStart;
        DragableObject.OnDragMoveBroadcast -= OnDragMove;
        DragableObject.OnDragEndBroadcast -= OnDragEnd;
    }

    void OnDragStart(DragableObject dragable)
    {
        if ((bool)dragable && dragable.gameObject.name == "drag_MTR_ruchka")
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
        if (!bZoomOpened && (bool)dragable && dragable.gameObject.name == "drag_MTR_wipe_wet" && hitTester != null)
        {
            Vector2 pos = Camera.main.WorldToScreenPoint(dragable.transform.position);
            if (hitTester.HitTest(pos, 0f))
            {
                if (Move_MedBoxZoom.Action != null)
                {
                    Move_MedBoxZoom.Action.OnExecuted();
                    bZoomOpened = true;
                    boCommon.MoveObjectFromMainLocationToZoom(dragable.gameObject);
                }
            }
        }
    }

    void OnDragEnd(DragableObject dragable)
    {
        if ((bool)dragable && dragable.gameObject.name == "drag_MTR_wipe_wet")
        {
            // Moves the object back on every release, whether or not the zoom was opened during
            // the drag.
            boCommon.MoveObjectFromZoomToMainLocation(dragable.gameObject);
        }
    }
}
