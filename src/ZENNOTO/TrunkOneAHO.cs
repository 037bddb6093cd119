/*
 * Tracks screws in the trunk scene: on start each TrunkOneScrew whose saved Used flag is set is
 * hidden, and when an executed action uses the item named SameScrewName while the last dragged
 * object has that same name, that object's screw is marked used and hidden. Dragging
 * drag_MTR_sverlo also runs the first Close_Zoom action found in the scene.
 */
using System;
using UnityEngine;
using PRIRATIX;
using Adv;
using I2.Loc;

namespace ZENNOTO
{
    public class TrunkOneAHO : MonoBehaviour
    {
        GameObject dragObject = null;
        public string SameScrewName = "drag_MTR_screwdriver";
        private void OnEnable()
        {
            DragableObject.OnDragStartBroadcast += OnDragStart;
            advActionsManager.OnActionExecute += OnActionExecute;
        }

        private void OnDisable()
        {
            DragableObject.OnDragStartBroadcast -= OnDragStart;
            advActionsManager.OnActionExecute -= OnActionExecute;
        }

        void Start()
        {
            TrunkOneScrew[] array = FindObjectsOfType<TrunkOneScrew>();
            foreach (TrunkOneScrew item in array)
            {
                item.gameObject.SetActive(!item.Used);
            }
        }

        void OnDragStart(DragableObject dragable)
        {
            // Remembered for OnActionExecute, which needs to know which object was being dragged
            // when the item was used.
            dragObject = dragable.gameObject;
            if ((bool)dragable && dragable.gameObject.name == "drag_MTR_sverlo")
            {
                advActionMB[] array = FindObjectsOfType<advActionMB>();
                foreach (advActionMB item in array)
                {
                    if(item.Name == "Close_Zoom")
                    {
                        item.Action.OnExecuted();
                        break;
                    }
                }
            }
        }


        void OnActionExecute(advAction action)
        {
            if(action != null && action.UseItem != null 
                && action.UseItem.Name == SameScrewName
                && dragObject != null 
                && dragObject.name == SameScrewName)
            {
                TrunkOneScrew screw = dragObject.GetComponent<TrunkOneScrew>();
                if(screw != null)
                {
                    // Used is persisted through the profile, so Start hides this screw again on
                    // the next load.
                    screw.Used = true;
                    screw.gameObject.SetActive(false);
                }
            }
        }
    }
}
