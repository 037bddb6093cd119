/*
 * Runs a pair-matching minigame whose items remember their completed state per scene. Each
 * mgMatchingPairItem stores a bool in the profile under its object name plus "_Completed" for its
 * scene. At Start, a completed item hides itself and shows its complete_object instead. When the
 * minigame runs, the controller registers each listed item with the base pair logic, unlocks it
 * and then checks the win state. When a match attempt fails, it makes both items visible again.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIRATIX;
using Adv;
using DG.Tweening;


namespace Minigames
{
    public class mgMatchingPairItem : mgPair
    {
        /// <summary>
        /// Passed as the first argument of PrepareObject when the controller registers this item in
        /// MinigameRun.
        /// </summary>
        public int logic_type;
        protected void Start()
        {
            base.Start();

            if (GetCompleted())
            {
                if (complete_object)
                {
                    // The complete object is moved under this item's parent before this item is
                    // deactivated, so deactivating this item does not hide it if it was a child.
                    complete_object.parent = this.transform.parent;
                    complete_object.gameObject.SetActive(true);
                }
                this.gameObject.SetActive(false);
            }
        }

        public override Coroutine ShowItem(bool with_animation)
        {
            return base.ShowItem(with_animation);
        }

        public override Coroutine CloseItem(bool with_animation)
        {
            return base.CloseItem(with_animation);
        }

        public override Coroutine ComleteItem()
        {
            Coroutine cr = base.ComleteItem();
            // Only the renderer is hidden, so the object stays active after completion.
            this.GetComponent<Renderer>().enabled = false;
            return cr;
        }

        protected override void SetCompleted(bool bCompleted)
        {
            Profile.SaveLocalVar(this.name + "_Completed", bCompleted, this.SceneName);
        }

        protected override bool GetCompleted()
        {
            // A missing key means the item was never saved, so it counts as not completed.
            if (Profile.IsLocalVarExist(this.name + "_Completed", this.SceneName))
            {
                return Profile.LoadLocalVar<bool>(this.name + "_Completed", this.SceneName);
            }
            else
            {
                return false;
            }
        }
    }

    public class mgMatchingPairsController : mgPairsController
    {
        public List<mgMatchingPairItem> game_items;

        protected void OnEnable()
        {
            base.OnEnable();

            OnMatchingItem += OnMatchingItemHandler;
        }

        protected void OnDisable()
        {
            base.OnDisable();

            OnMatchingItem -= OnMatchingItemHandler;
        }

        public override void MinigameRun()
        {
            for (int i = 0; i < game_items.Count; i++)
            {
                if (game_items[i] != null)
                {
                    PrepareObject(game_items[i].logic_type, game_items[i].gameObject, null);
                    // Relies on PrepareObject having appended the new pair to items, so the last
                    // entry is the one just prepared.
                    mgPair item = items[items.Count - 1] as mgPair;
                    item.SetLocked(false);
                }
                // Places are indexed alongside game_items, so place i is hidden even when item i
                // is null.
                places[i].SetActive(false);
            }

            CheckWinState();
        }

        protected void OnMatchingItemHandler(mgPair item1, mgPair item2, bool is_match)
        {
            if (!is_match)
            {
                item1.SetItemVisible(true);
                item2.SetItemVisible(true);
            }
        }
    }
}
