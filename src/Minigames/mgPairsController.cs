/*
 * Runs a pairs minigame on top of MinigameController. When activated, it waits a frame, deals
 * cards onto every place not saved as completed and checks for a win. Each opened card is queued,
 * and every second open schedules a delayed comparison of the two oldest queued cards. A
 * comparison either completes both cards and saves their places, or flips both back. Any card
 * completion rechecks whether all dealt cards are inactive; when they are, the controller enters
 * the win state and raises OnGameCompleted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PRIRATIX;

namespace Minigames
{
    public class mgPairsController : MinigameController
    {
        public List<Object> itemsPrefabsList;
        public List<GameObject> places;

        protected List<GameObject> loaded_places = new List<GameObject>();
        /// <summary>
        /// Every card dealt so far. It is never cleared, so CheckWinState judges all of them.
        /// </summary>
        protected ArrayList items = new ArrayList();
        /// <summary>
        /// Cards that are open but not yet compared, oldest first.
        /// </summary>
        protected ArrayList open_items = new ArrayList();

        protected float delayForCheckMatch = 0.5f;

        public delegate void GameCompleted(mgPairsController ref_game);
        public event GameCompleted OnGameCompleted;

        public delegate void MatchingItem(mgPair item1, mgPair item2, bool is_match);
        public event MatchingItem OnMatchingItem;

        protected void OnEnable()
        {
            base.OnEnable();

            // Static event: the completion of any mgPair, including one dealt by another
            // controller, triggers this controller's win check.
            mgPair.OnItemComplete += OnItemComplete;
        }
        protected void OnDisable()
        {
            base.OnDisable();

            mgPair.OnItemComplete -= OnItemComplete;
        }

        /// <summary>
        /// Consumes the two oldest open cards. Distinct cards of equal type complete and stop
        /// reporting opens. The same card twice, or two different types, both close with animation.
        /// </summary>
        protected virtual void checkItems()
        {
            if (open_items.Count >= 2)
            {
                mgPair item1 = open_items[0] as mgPair;
                mgPair item2 = open_items[1] as mgPair;
                open_items.RemoveAt(0);
                open_items.RemoveAt(0);

                if (item1 != item2 && item1.IsSameItem(item2))
                {
                    item1.OnItemOpen -= OnItemOpen;
                    item2.OnItemOpen -= OnItemOpen;

                    item1.ComleteItem();
                    item2.ComleteItem();

                    if (item1.place)
                        Profile.SaveLocalVar<bool>(item1.place.name + "_Completed", true, SceneManager.GetSceneName(transform));
                    if (item2.place)
                        Profile.SaveLocalVar<bool>(item2.place.name + "_Completed", true, SceneManager.GetSceneName(transform));

                    if (OnMatchingItem != null)
                        OnMatchingItem(item1, item2, true);
                }
                else
                {
                    item1.CloseItem(true);
                    item2.CloseItem(true);

                    if (OnMatchingItem != null)
                        OnMatchingItem(item1, item2, false);
                }
            }
        }

        protected virtual void OnItemOpen(mgPair item)
        {
            open_items.Add(item);

            // Example: clicks on A, B, C and D within the delay queue four cards and start two
            // checks. The first check compares A with B, the second C with D.
            if (open_items.Count >= 2 && open_items.Count % 2 == 0)
            {
                StartCoroutine(CheckForMatch());
            }
        }

        protected virtual void ShuffleItems(int count_same_pairs = 1)
        {
            LoadPlaces();

            // itemsPrefabsList needs one prefab per type dealt, or indexing shuffled_items fails.
            // Example with one pair per type: 6 open places give types 1 to 3 twice each, 5 give
            // types 1 and 2 twice and type 3 once, and 0 places deal nothing.
            IList<GameObject> shuffled_places = loaded_places.RandomShuffle(true);
            IList<Object> shuffled_items = itemsPrefabsList.RandomShuffle(true);

            // Types start at 1, so type_cnt - 1 selects the prefab.
            int type_cnt = 1;
            int place_cnt = 0;
            do
            {
                for (int i = 0; i < count_same_pairs * 2; ++i)
                {
                    if (items.Count < loaded_places.Count)
                    {
                        CreateItem(type_cnt, shuffled_items[type_cnt - 1], shuffled_places[place_cnt]);
                        ++place_cnt;
                    }
                    else
                        break;
                }
                ++type_cnt;
            }
            while (items.Count < loaded_places.Count);
        }

        protected virtual GameObject CreateItem(int type, Object prefab, GameObject place)
        {
            GameObject item_object = (GameObject)Instantiate(prefab);
            PrepareObject(type, item_object, place);
            return item_object;
        }

        /// <summary>
        /// The place marker is hidden and the card takes its position and parent. The card starts
        /// locked and reports its opens to this controller.
        /// </summary>
        protected virtual void PrepareObject(int type, GameObject item_object, GameObject place)
        {
            if (place != null)
            {
                item_object.transform.position = place.transform.position;
                item_object.transform.parent = place.transform.parent;
                place.SetActive(false);
            }

            mgPair item = item_object.GetComponent<mgPair>();
            item.SetType(type);
            item.place = place;
            item.OnItemOpen += OnItemOpen;
            item.SetLocked(true);
            items.Add(item);
        }

        void LoadPlaces()
        {
            loaded_places.Clear();

            foreach (GameObject place in places)
            {
                // Every place is reactivated, but only those without a saved true flag are kept
                // for dealing.
                bool setActive = Profile.IsLocalVarExist(place.name + "_Completed", SceneManager.GetSceneName(transform)) ? Profile.LoadLocalVar<bool>(place.name + "_Completed", SceneManager.GetSceneName(transform)) : false;

                place.SetActive(true);//ВСЕГДА
                if (!setActive)
                    loaded_places.Add(place);
            }
        }

        public virtual void MinigameRun()
        {
            ShuffleItems(1);

            // With nothing left to deal, no card is active, so this reports a win at once.
            CheckWinState();
        }

        void OnItemComplete(mgPair obj)
        {
            CheckWinState();
        }

        protected virtual IEnumerator CheckForMatch()
        {
            // Waits delayForCheckMatch seconds, 0.5 by default, before both cards are compared and
            // closed or completed.
            yield return new WaitForSeconds(delayForCheckMatch);
            checkItems();
        }

        /// <summary>
        /// Any card still active in the hierarchy means the game is not yet won. OnGameCompleted
        /// fires on every check that finds none active, not only the first.
        /// </summary>
        protected override void CheckWinState()
        {
            bool lose = false;

            for (int i = 0; i < items.Count; ++i)
            {
                mgPair item = items[i] as mgPair;
                if (item.gameObject.activeInHierarchy)
                {
                    lose = true;
                    break;
                }
            }

            SetWinState(!lose);

            if (!lose)
            {
                if (OnGameCompleted != null)
                    OnGameCompleted(this);
            }
        }
        /// <summary>
        /// Deals only when value is true, and only after waiting one frame; false does nothing.
        /// </summary>
        IEnumerator SetMinigameEnable(bool value)
        {
            yield return null;

            if (value)
            {
                MinigameRun();
            }
        }
        /// <summary>
        /// Replaces the base immediate win check, so StartMinigame reaches Started with no cards
        /// dealt until the next frame.
        /// </summary>
        public override void SetMinigameActive(bool bActive)
        {
            StartCoroutine(SetMinigameEnable(bActive));
        }
    }
}
