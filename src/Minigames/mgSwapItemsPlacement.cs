/*
 * Places swap items onto places at start-up and, in the manual modes, lets the player place them
 * by dropping onto empty places. At Start, each item without a place is made inactive; in
 * ManualFromInventory mode it is also hidden until dropped. A global drop handler matches the
 * dropped object either as an mgSwapItem itself or by name against Items. For example, an
 * inventory visual named like a hidden item reveals that item, places it and removes the inventory
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIRATIX;
using Adv;

namespace Minigames
{
    public class mgSwapItemsPlacement : MonoBehaviour
    {
        public enum PlacementModes
        {
            Automatic, AutomaticAndShuffle, Manual, ManualFromInventory
        }

        [Tooltip("Выбранный режим (способ) расположения итемов.")]
        public PlacementModes Mode;

        [Tooltip("Итемы, которые нужно расположить на плейсхолдерах.")]
        public List<mgSwapItem> Items = new List<mgSwapItem>();
        [Tooltip("Плейсхолдеры для расположения итемов.")]
        public List<mgSwapItemPlace> Places = new List<mgSwapItemPlace>();

        // Use this for initialization
        void Start()
        {
            foreach ( mgSwapItem item in Items )
            {
                // Items that start on a place are active; the rest wait for a drop.
                item.IsActive = item.Place != null;
                if (Mode == PlacementModes.ManualFromInventory)
                {
                    item.gameObject.SetActive(item.Place != null);
                }
            }
        }

        private void OnEnable()
        {
            if (Mode == PlacementModes.Manual || Mode == PlacementModes.ManualFromInventory)
            {
                DragableObject.OnDropBroadcast += HandleOnDropBroadcast;
            }
        }

        private void OnDisable()
        {
            if (Mode == PlacementModes.Manual || Mode == PlacementModes.ManualFromInventory)
            {
                DragableObject.OnDropBroadcast -= HandleOnDropBroadcast;
            }
        }

        /// <summary>
        /// Accepts a drop only onto a place with no item, and only for an item not yet placed. On
        /// success it clears ReturnBackOnce so the dragged object does not return, and reports
        /// true.
        /// </summary>
        bool HandleOnDropBroadcast (DragableObject obj, DropZone zone) {
            bool bResult = false;
            mgSwapItemPlace place = zone.GetComponent<mgSwapItemPlace>();
            if ( place && (place.Item == null))
            {
                mgSwapItem item = obj.GetComponent<mgSwapItem>();
                if (!item)
                {
                    // When the dragged object carries no mgSwapItem, the first item in Items with
                    // the same object name is used instead.
                    item = GetSwapItemWithSameName(obj.name);
                }
                if (item && item.Place == null)
                {
                    if (Mode == PlacementModes.ManualFromInventory)
                    {
                        item.gameObject.SetActive(true);
                        advInventoryItemVisual iv = obj.GetComponent<advInventoryItemVisual>();
                        if (iv)
                        {
                            // The inventory entry is removed once its matching scene item is shown
                            // and about to be placed.
                            advInventoryManager.RemovePlayerItem(iv.InventoryItem);
                        }
                    }
                    item.Place = place;
                    item.IsActive = true;
                    obj.ReturnBackOnce = false;
                    bResult = true;
                }
            }
            return bResult;
        }

        mgSwapItem GetSwapItemWithSameName(string name)
        {
            mgSwapItem resultItem = null;
            foreach ( mgSwapItem item in Items)
            {
                if (item.name == name)
                {
                    resultItem = item;
                    break;
                }
            }
            return resultItem;
        }
    }
}
