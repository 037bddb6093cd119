/*
 * Combines a rotation minigame and a swap minigame, so an item counts as placed only when it is
 * both turned right and in its right slot. While enabled, it listens to static swap and rotation
 * events and keeps each rotation item's Place in step with swaps. On each completed move it checks
 * both parts of the item. A placed item shows ItemPlacedEffect and, unless
 * AllowRotateAndSwapAlways is set, has both its rotation and its swap locked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using PRIRATIX;
using Minigames;

namespace ZENNOTO
{
    public class mgRotateAndSwapController : MinigameController
    {
        //вращение
        [Tooltip("Контроллер вращения")]
        public mgRotationController RotationController;

        //перемещение
        [Tooltip("Контроллер свапа")]
        public mgSwapController SwapController;

        [Tooltip("Эффект при установке правильного положения итема")]
        public gzEffect ItemPlacedEffect;

        [Tooltip("Если стоит отметка - свапать и вращать можно всегда, иначе - только до установки правильного положения итема")]
        public bool AllowRotateAndSwapAlways = true;

        /// <summary>
        /// The events are static, so the subscription is made on the types rather than on given
        /// instances; OnDisable removes the same handlers so that a disabled controller stops
        /// reacting.
        /// </summary>
        void OnEnable()
        {
            mgSwapController.OnItemSwaped += new mgSwapController.Swap2Handler(OnItemSwaped);
            mgSwapController.OnItemsSwaped += new mgSwapController.SwapHandler(OnItemsSwaped);
            Minigames.mgRotationItem.OnRotateEndBroadcast += OnItemRotateEnd;

            base.OnEnable();
        }

        void OnDisable()
        {
            mgSwapController.OnItemSwaped -= new mgSwapController.Swap2Handler(OnItemSwaped);
            mgSwapController.OnItemsSwaped -= new mgSwapController.SwapHandler(OnItemsSwaped);
            Minigames.mgRotationItem.OnRotateEndBroadcast -= OnItemRotateEnd;

            base.OnDisable();
        }

        /// <summary>
        /// A finished turn clears the item's swap selection before the combined check.
        /// </summary>
        private void OnItemRotateEnd(mgRotationItem item)
        {
            mgSwapItem _item = item.GetComponent<mgSwapItem>();
            if (_item)
            {
                _item.SetSelected(false);
            }

            CheckCompleted(item);
        }

        void OnItemSwaped(mgSwapItem item)
        {
            CheckComplete(item);
        }

        /// <summary>
        /// Swapping two items exchanges their rotation Place references, so each rotation item's
        /// place follows it to its new slot. A missing component or place logs an error and leaves
        /// both places unchanged.
        /// </summary>
        void OnItemsSwaped(mgSwapItem item1, mgSwapItem item2)
        {
            mgRotationItem ritem1 = item1.GetComponent<mgRotationItem>();
            mgRotationItem ritem2 = item2.GetComponent<mgRotationItem>();
            if (!ritem1)
            {
                Debug.LogError("OnItemSwaped: mgRotationItem component not found in item !" + item1.name);
            }
            else if (!ritem2)
            {
                Debug.LogError("OnItemSwaped: mgRotationItem component not found in item !" + item2.name);
            }
            else
            {
                mgRotationItemPlace place1 = ritem1.Place;
                mgRotationItemPlace place2 = ritem2.Place;

                if (!place1)
                {
                    Debug.LogError("OnItemSwaped: Place == null in mgRotationItem !" + item1.name);
                }
                else if (!place2)
                {
                    Debug.LogError("OnItemSwaped: Place == null in mgRotationItem !" + item2.name);
                }
                else
                {
                    ritem1.Place = place2;
                    ritem2.Place = place1;
                }
            }
        }

        /// <summary>
        /// Called after a turn: the item counts as placed only if its swap part is also completed.
        /// CheckComplete below is the same test started from the swap side.
        /// </summary>
        void CheckCompleted(mgRotationItem rotateItem)
        {
            if (rotateItem.IsCompleted)
            {
                mgSwapItem swapItem = rotateItem.GetComponent<mgSwapItem>();
                if (!swapItem)
                {
                    Debug.LogError("CheckItemLock: mgSwapItem component not found in item !"+ rotateItem.name); 

                }
                else if(swapItem.IsCompleted)
                {
                    // Locking both parts keeps a placed item from being moved off again.
                    if (!AllowRotateAndSwapAlways)
                    {
                        rotateItem.IsActive = false;
                        swapItem.IsActive = false;
                    }

                    rotateItem.ShowEffect(ItemPlacedEffect);
                }
            }
        }

        void CheckComplete(mgSwapItem swapItem)
        {
            if (swapItem.IsCompleted)
            {
                mgRotationItem rotateItem = swapItem.GetComponent<mgRotationItem>();
                if (!rotateItem)
                {
                    Debug.LogError("CheckItemLock: mgRotationItem component not found in item !" + swapItem.name);
                }
                else if (rotateItem.IsCompleted)
                {
                    if (!AllowRotateAndSwapAlways)
                    {
                        rotateItem.IsActive = false;
                        swapItem.IsActive = false;
                    }

                    rotateItem.ShowEffect(ItemPlacedEffect);
                }
            }
        }

        /// <summary>
        /// Waits two frames, then logs any missing controller. When items lock once placed, each
        /// rotation item is checked, so items that already start correct are locked and show the
        /// effect.
        /// </summary>
        IEnumerator SetMinigameEnable(bool value)
        {
            yield return null;
            yield return null;

            if (!SwapController)
            {
                Debug.LogError("mgRotateAndSwapController: SwapController == null!");
            }
            if (!RotationController)
            {
                Debug.LogError("mgRotateAndSwapController: RotationController == null!");
            }
            else
            {
                if (!AllowRotateAndSwapAlways)
                {
                    foreach (mgRotationItem rotateItem in RotationController.Items)
                    {
                        CheckCompleted(rotateItem);
                    }
                }
            }
        }

        /// <summary>
        /// The delayed check is queued before the base activation runs.
        /// </summary>
        public override void SetMinigameActive(bool bActive)
        {
            StartCoroutine(SetMinigameEnable(bActive));
            base.SetMinigameActive(bActive);
        }
    }
}
