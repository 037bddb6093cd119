/*
 * Coordinates a swap minigame in which items sit on places and the player exchanges them, either
 * by selecting two in turn or by dragging one onto another place. Selection, unselection and drops
 * arrive through static events of mgSwapItem. The controller exchanges the Place of both items,
 * which also reparents them, animates them with DOTween, and re-checks the win state as each item
 * finishes. It raises its own static events around each swap for listeners such as the gamepad
 * helper. Activation is deferred one frame by a coroutine, after which every item's IsActive flag
 * is set and its completion re-checked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PRIRATIX;

namespace Minigames
{
    public class mgSwapController : MinigameController
    {
        public delegate void SelectHandler(mgSwapItem item);
        public delegate void SwapHandler(mgSwapItem item1, mgSwapItem item2);
        public delegate void Swap2Handler(mgSwapItem item1);

        public List<mgSwapItem> Items;
        public bool RandomShuffle = true;
        /// <summary>
        /// Set after the first activation, so the shuffle step runs at most once per controller.
        /// </summary>
        bool ShuffleIsDone = false;

        [Tooltip("Разрешить перекладывать итем на пустое место.")]
        public bool SwapOnEmpty = false;
        /// <summary>
        /// Holds the first item picked in click mode; a second pick is swapped against it, and then
        /// the field is cleared.
        /// </summary>
        mgSwapItem _selectedItem = null;
        public UILabel LogLabel;

        [Tooltip("Эффект при свапе итемов")]
        public gzEffect ItemSwapEffect;

        public static event SelectHandler OnItemSelected;
        public static event SelectHandler OnItemUnselected;
        public static event SwapHandler OnItemsSwapStart;
        public static event SwapHandler OnItemsSwaped;
        public static event Swap2Handler OnItemSwaped;

        public mgSwapItem SelectedItem
        {
            get
            {
                return _selectedItem;
            }
        }

        protected void OnEnable()
        {
            base.OnEnable();

            // These static handlers receive events from every mgSwapItem, not only those in Items.
            mgSwapItem.OnItemSelected += ItemSelect;
            mgSwapItem.OnItemUnselected += ItemUnselect;
            mgSwapItem.OnItemDropped += DropItem;
            // Per-item activation events are hooked only for items present in the list at enable
            // time.
            foreach (mgSwapItem item in Items)
            {
                if (item != null)
                {
                    item.OnItemActivate += HandleOnItemActivate;
                }
            }
        }

        protected void OnDisable()
        {
            mgSwapItem.OnItemSelected -= ItemSelect;
            mgSwapItem.OnItemUnselected -= ItemUnselect;
            mgSwapItem.OnItemDropped -= DropItem;
            foreach (mgSwapItem item in Items)
            {
                if (item != null)
                {
                    item.OnItemActivate -= HandleOnItemActivate;
                }
            }
            base.OnDisable();
        }

        protected void ShuffleItems()
        {
        }

        void ItemSelect(mgSwapItem item)
        {
            if (_selectedItem == null)
            {
                _selectedItem = item;
                if (OnItemSelected != null)
                {
                    OnItemSelected(item);
                }
            }
            else
            {
                // This is the second pick. A swap happens only if the held item is still active
                // and differs from the new one; picking the same item twice just clears it.
                if (OnItemSelected != null)
                {
                    OnItemSelected(item);
                }
                if (_selectedItem.IsActive && item != _selectedItem)
                {
                    SwapItems(item, _selectedItem, true, true);
                }
                // The held item is copied to a local first, because item.SetSelected(false) raises
                // the unselect event, and ItemUnselect can null _selectedItem when the two are the
                // same item.
                mgSwapItem held = _selectedItem;
                item.SetSelected(false);
                held.SetSelected(false);
                _selectedItem = null;
            }
        }

        void ItemUnselect(mgSwapItem item)
        {
            // The held item is cleared only when the unselected item is the held one; the unselect
            // event is forwarded either way.
            if (_selectedItem && (_selectedItem == item))
            {
                _selectedItem = null;
            }
            if (OnItemUnselected != null)
            {
                OnItemUnselected(item);
            }
        }

        bool DropItem(mgSwapItem item, mgSwapItemPlace dropPlace)
        {
            bool bResult = false;
            mgSwapItem swapItem = dropPlace.Item;
            if (swapItem && swapItem.IsActive && swapItem.gameObject.activeSelf)
            {
                if (!item.IsLocked && !swapItem.IsLocked && item.Place)
                {
                    // Restoring the drag start position restores the item's offset within its old
                    // place. The Place setter reparents with worldPositionStays false, so that
                    // offset carries over to the new place.
                    item.transform.position = item.DragStartPos;
                    // Only the item already on the target place slides; the dragged item finishes
                    // at once.
                    SwapItems(item, swapItem, false, true);
                    bResult = true;
                }
            }
            else if (SwapOnEmpty)
            {
                // Moves the item onto an empty place without animation. The source place is
                // cleared by hand, since the Place setter only fills the new place's Item.
                item.transform.position = item.DragStartPos;
                mgSwapItemPlace srcPlace = item.Place;
                mgSwapItemPlace dstPlace = dropPlace;
                item.Place = dstPlace;
                srcPlace.Item = null;
                item.CheckCompleted();
                SwapEnd(item);
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// The two flags choose, per item, between a 0.5 second slide that ends in SwapEnd and an
        /// immediate SwapEnd.
        /// </summary>
        void SwapItems(mgSwapItem item1, mgSwapItem item2, bool bEffectItem1, bool bEffectItem2)
        {
            if (OnItemsSwapStart != null)
            {
                OnItemsSwapStart(item1, item2);
            }

            mgSwapItemPlace srcPlace1 = item1.Place;
            mgSwapItemPlace srcPlace2 = item2.Place;
            item1.Place = srcPlace2;
            item2.Place = srcPlace1;
            item1.CheckCompleted();
            item2.CheckCompleted();

            // Only item1 receives the swap effect.
            item1.ShowEffect(ItemSwapEffect);
            // Positions are read after the places are exchanged, so pos1 is item1's new spot
            // (item2's old one) and pos2 the reverse; each animated item slides from its old spot
            // to its new one.
            Vector3 pos1 = item1.transform.position;
            Vector3 pos2 = item2.transform.position;
            if (bEffectItem1)
            {
                SwapItemEffect(item1, pos2, pos1);
            }
            else
            {
                SwapEnd(item1);
            }
            if (bEffectItem2)
            {
                SwapItemEffect(item2, pos1, pos2);
            }
            else
            {
                SwapEnd(item2);
            }

            // Fires as soon as the places are exchanged, before any slide ends; OnItemSwaped fires
            // per item later, from SwapEnd.
            if (OnItemsSwaped != null)
            {
                OnItemsSwaped(item1, item2);
            }
        }

        void SwapItemEffect(mgSwapItem item, Vector3 from, Vector3 to)
        {
            // Locking blocks selection and drops of this item until the tween completes, and
            // dragging is switched off for the same span.
            item.IsLocked = true;
            item.transform.position = from;
            DragableObject dragable = item.GetComponent<DragableObject>();
            if (dragable)
            {
                dragable.enabled = false;
            }

            item.transform.DOMove(to, 0.5f).OnComplete(() =>
            {
                item.IsLocked = false;
                SwapEnd(item);
                // Dragging comes back only if the item was not deactivated meanwhile, for example
                // by CheckCompleted when AllowSwapAlways is off.
                if (dragable && item.IsActive)
                {
                    dragable.enabled = true;
                }
            });
        }

        void SwapEnd(mgSwapItem item)
        {
            if (OnItemSwaped != null)
            {
                OnItemSwaped(item);
            }
            CheckWinState();
        }

        /// <summary>
        /// Stops at the first incomplete item, so later items are not re-checked in that pass. An
        /// empty list counts as completed.
        /// </summary>
        public bool CheckCompleted()
        {
            bool bResult = true;
            foreach ( mgSwapItem item in Items )
            {
                item.CheckCompleted();
                if (!item.IsCompleted)
                {
                    bResult = false;
                    break;
                }
            }
            return bResult;
        }

        protected override void CheckWinState()
        {
            // While IsActive() is false, swaps never change the win state.
            if (!IsActive())
            {
                return;
            }

            SetWinState(CheckCompleted());
        }

        IEnumerator SetMinigameEnable(bool value)
        {
            yield return null;
            if ( RandomShuffle && !ShuffleIsDone)
            {
                ShuffleItems();
                ShuffleIsDone = true;
            }
            foreach ( mgSwapItem item in Items )
            {
                // Setting IsActive raises each item's activation event, which calls CheckWinState
                // through HandleOnItemActivate for subscribed items.
                item.IsActive = value;
                item.CheckCompleted();
            }
        }

        public override void SetMinigameActive(bool bActive)
        {
            StartCoroutine(SetMinigameEnable(bActive));
        }

        protected void HandleOnItemActivate()
        {
            CheckWinState();
        }
    }
}
