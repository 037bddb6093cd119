/*
 * Runs a hidden-object round. It waits until the zoom scenes reachable from this scene's root, and
 * the gameplay menu, have loaded. It then gathers every advHOItem and advHOLabel and picks the
 * items to find: at random on a stage's first launch, from saved item state afterwards. Clicks
 * flow through OnItemClick to HOItemFind, which marks the item found and plays an effect.
 * OnHOItemFindEffectEnd then frees the item's label, hands it to the next unlabelled entry and
 * finishes the round once SelectedItems is empty. SelectedItems holds single items or groups, and
 * its order decides which entries get labels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using DG.Tweening;
using PRIRATIX;

namespace Adv
{
    public class advHOController : advHOControllerBase
    {
        /// <summary>
        /// Number of items to pick on first launch; zero or less selects every item in AllItems.
        /// </summary>
        public int NumItemsToSelect = 0;

        public Transform LabelsPrefab;

        /// <summary>
        /// Set by the scene-loaded event, or directly when no zooms were found; Initialize polls it
        /// before setting up.
        /// </summary>
        bool bZoomsLoaded = false;
        /// <summary>
        /// Set when the menu comparer reports its menu loaded; Initialize waits on it only while a
        /// comparer exists.
        /// </summary>
        bool bMenuLoaded;

        /// <summary>
        /// Every advHOItem found in the loaded scenes, filled by InitializeItems; both RandomizeHO
        /// and LoadHO draw from it.
        /// </summary>
        List<advHOItem> AllItems = new List<advHOItem>();

        /// <summary>
        /// Object names taken whenever eligible, in addition to items flagged Preselect; LoadHO
        /// restores these first.
        /// </summary>
        public List<string> PreSelectItems = new List<string>();
        /// <summary>
        /// Object names RandomizeHO never takes.
        /// </summary>
        public List<string> DontSelectItems = new List<string>();

        /// <summary>
        /// Entries still to find, each an advHOItem or an advHOItemGroup standing for several
        /// items; BeginHO pairs them with _allLabels by index.
        /// </summary>
        List<advHOItemBase> SelectedItems = new List<advHOItemBase>();
        
        /// <summary>
        /// Prepended to item names to form label captions in advHOItem.UpdateState.
        /// </summary>
        public string PrefixItemsNamesID = string.Empty;

		List<advHOLabel> _allLabels = new List<advHOLabel>();

		/// <summary>
		/// Caption colors chosen per item by advHOItem.UpdateState; at Expert difficulty the
		/// offscreen color is replaced by the active one.
		/// </summary>
		public Color LabelColorActive = Color.black;
		public Color LabelColorLocked = Color.red;
		public Color LabelColorOffscreen = Color.gray;

		/// <summary>
		/// Scene names of the zoom levels started by LoadZooms.
		/// </summary>
		List<string> AllZooms = new List<string>();

        
        /// <summary>
        /// Raised on every broadcast click, with hoItem null when the clicked object has no HO
        /// item; handler results are ignored.
        /// </summary>
        public delegate bool ClicktHandler(ClickableObject clickable, advHOItemBase hoItem);
        public event ClicktHandler OnHOClick;

        public delegate void HOBeginHandler();
        public event HOBeginHandler OnHOBegin;

        /// <summary>
        /// Raised from OnHOItemFindEffectEnd after the item's label is freed and before items and
        /// round state are refreshed.
        /// </summary>
        public delegate void HOItemFindHandler(advHOItem item);
        public event HOItemFindHandler OnHOItemFind;

		public List<advHOLabel> AllLabels
		{
			get {return _allLabels;}
		}

        /// <summary>
        /// Menu and scene-load events follow the object's lifetime rather than its enable state, so
        /// they are caught while the controller is disabled.
        /// </summary>
        void Awake()
        {
			MenuComparer.OnMenuLoaded += HandleOnMenuEnd;
			StaticEvents.OnSceneLoaded += HandleOnSceneLoaded;
        }

		protected override void OnEnable()
        {
            base.OnEnable();
            ClickableObject.OnClickBroadcast += OnItemClick;
			advActionsManager.OnActionExecuteFinish += OnActionExecuteFinish;

			GameManager.OnLevelActivated += HandleOnLevelActivated;
			GameManager.OnLevelDeactivated += HandleOnLevelDeactivated;
        }

		protected override void OnDisable()
        {
            base.OnDisable();
            ClickableObject.OnClickBroadcast -= OnItemClick;
			advActionsManager.OnActionExecuteFinish -= OnActionExecuteFinish;

			GameManager.OnLevelActivated -= HandleOnLevelActivated;
			GameManager.OnLevelDeactivated -= HandleOnLevelDeactivated;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			MenuComparer.OnMenuLoaded -= HandleOnMenuEnd;
			StaticEvents.OnSceneLoaded -= HandleOnSceneLoaded;
		}

		private void HandleOnMenuEnd()
		{
			bMenuLoaded = true;
		}

        protected override void OnStartHO()
        {
            StartCoroutine(Initialize());
        }

		IEnumerator Initialize()
		{
			// Reset before the zoom loads start, so a flag set by an earlier scene load does not
			// end the wait below.
			bZoomsLoaded = false;
			LoadZooms();

			if (AllZooms.Count == 0)
			{
				bZoomsLoaded = true;
			}

			// Scene setup must wait for every zoom level started in LoadZooms and, when a menu
			// comparer loads it, the menu; with no zooms found, only the menu is awaited. One frame
			// passes first, so every Start of the scene has run and the comparer exists.
			yield return null;
			while (!bZoomsLoaded || !AllZooms.TrueForAll(SceneManager.IsSceneLoaded) || (!bMenuLoaded && SingletonMB<advGameplayMenuManager>.Instance.GetMenuComparer() != null))
			{
				yield return null;
			}

			// Items and labels are gathered before HideAllZooms runs; FindObjectsOfType returns
			// only active objects.
			InitializeItems();
			InitializeLabels();

			HideAllZooms();

			// The first-launch flag is stored per controller name and observer stage in the
			// scene's local profile. For example, stage 2 uses the key "_HOFirstLaunch_" + name +
			// "_stage_2", so each stage randomizes once.
			int stage = 0;
			advHOObserver observer = FindObjectOfType<advHOObserver>();
			if (observer != null)
			{
				stage = observer.CurrentStage;
			}

			bool IsFirstLaunch = true;
			string var = "_HOFirstLaunch_" + name + "_stage_" + stage;
			string location = SceneManager.GetSceneName(transform);

			if (Profile.IsLocalVarExist(var, location))
			{
				IsFirstLaunch = Profile.LoadLocalVar<bool>(var, location);
			}

			if (IsFirstLaunch)
			{
				RandomizeHO(NumItemsToSelect > 0 ? NumItemsToSelect : AllItems.Count);
			}
			else
			{
				LoadHO();	
			}

			// Written false after either branch, so later launches of this stage restore from
			// saved item states.
			Profile.SaveLocalVar<bool>(var, false, location);

            BeginHO();
        }

		/// <summary>
		/// Starts every zoom level reached by a move-zoom action under this controller's root and
		/// records its scene name; actions in other roots are skipped.
		/// </summary>
		void LoadZooms()
		{
			advActionMB[] actions = FindObjectsOfType<advActionMB>();
			foreach (advActionMB action in actions)
			{
				if (action.transform.root != gameObject.transform.root) continue;

				if (action.Action && action.Action.bMove && action.Action.bMoveZoom)
				{
					SingletonMB<GameManager>.Instance.StartLevel(action.Action.MoveToSceneName, false, true, false);
					AllZooms.Add(action.Action.MoveToSceneName);
				}
			}
		}

		private void HandleOnSceneLoaded()
		{
			bZoomsLoaded = true;
		}

		/// <summary>
		/// Hides every zoom scene started by LoadZooms; called after setup and again when the round
		/// finishes.
		/// </summary>
		void HideAllZooms()
		{
			for (int i = AllZooms.Count - 1; i >= 0; i--)
			{
				SingletonMB<GameManager>.Instance.SetZoomVisible(AllZooms[i], false);
			}
		}

		void InitializeItems()
		{
			AllItems.Clear();
			AllItems.AddRange(FindObjectsOfType<advHOItem>());
		}

		/// <summary>
		/// Instantiates the label prefab under the object tagged HOLabelsParent, or under this
		/// controller when there is none. It then collects every advHOLabel in the scene, not only
		/// the prefab's, and blanks their captions. Without a prefab the list stays empty, and
		/// BeginHO activates items without labels.
		/// </summary>
		void InitializeLabels()
		{
			_allLabels.Clear();

            if(LabelsPrefab == null)
                return;

            Transform labels = Instantiate(LabelsPrefab) as Transform;
            if (labels == null)
            {
                Debug.LogError("CreateLabels: Can't create labels for HO from LabelsPrefab!");
                return;
            }

			GameObject labelsParent = GameObject.FindGameObjectWithTag("HOLabelsParent");
			if (labelsParent == null)
			{
				labelsParent = gameObject;
			}

			// worldPositionStays false keeps the prefab's local layout relative to its new parent.
			labels.transform.SetParent(labelsParent.transform, false);

			_allLabels.AddRange(FindObjectsOfType<advHOLabel>());
			foreach (advHOLabel label in _allLabels)
			{
				label.SetCaption(string.Empty);
			}

		}

        /// <summary>
        /// Clears each item's saved bits to zero; SelectedItems and label bindings are left as they
        /// are.
        /// </summary>
        public void ResetHO()
        {
            foreach (advHOItem item in AllItems)
            {
                item.Reset();
            }
        }

        /// <summary>
        /// Skips found and excluded items, adds preselected ones at once and makes the rest random
        /// candidates. Example: target 5 with 8 items, 1 found, 1 excluded and 2 preselected in one
        /// group. That gives itemsCounter 6, SelectedItems 1 and 4 candidates, so the loop runs for
        /// i = 1..4 and draws all four, ending with 5 entries. A target of zero or less does
        /// nothing.
        /// </summary>
        void RandomizeHO(int hoItemsCount)
		{
			if (hoItemsCount > 0)
			{
				int stage = 0;
				advHOObserver observer = FindObjectOfType<advHOObserver>();

				if (observer != null)
				{
					stage = observer.CurrentStage;
				}

				// A target above the item count is logged and lowered to that count.
				if (AllItems.Count < hoItemsCount)
				{
					Debug.LogError("RandomizeHO: AllItems.Count < hoItemsCount");
					hoItemsCount = AllItems.Count;
				}

				int itemsCounter = 0;
				List<int> itemsIndicies = new List<int>();

				for (int i = 0; i < AllItems.Count; i++)
				{
					if (AllItems[i].IsFinded()) continue;
					if (DontSelectItems.Contains(AllItems[i].name)) continue;
					if (AllItems[i].Preselect || PreSelectItems.Contains(AllItems[i].name))
					{
						AddHiddenObject(AllItems[i]);
					}
					else
					{
						itemsIndicies.Add(i);
					}
					itemsCounter ++;
				}

				// The target is clamped to the eligible count.
				if(itemsCounter < hoItemsCount)
					hoItemsCount = itemsCounter;

				// Starts at SelectedItems.Count, so preselected entries already fill part of the
				// target. Preselected items of one group collapse to a single entry, so the draws
				// also stop when no index is left.
				for (int i = SelectedItems.Count; i < hoItemsCount && itemsIndicies.Count > 0; i++)
				{
					// Each draw removes its index, so no item is drawn twice; drawn items of one
					// group still merge into a single entry.
					int ri = Random.Range(0, itemsIndicies.Count);
					advHOItem item = AllItems[itemsIndicies[ri]];
					AddHiddenObject(item);
					itemsIndicies.RemoveAt(ri);
				}
			}
		}

		/// <summary>
		/// Pairs SelectedItems with _allLabels by index. When labels exist but are fewer than
		/// entries, the extra entries stay inactive and unlabelled until
		/// TryActivateNextHiddenObject hands them a freed label. With no labels at all, every entry
		/// is activated unlabelled.
		/// </summary>
		public void BeginHO()
		{
			for (int i = 0; i < SelectedItems.Count; i++)
			{
				if (_allLabels.Count > 0)
				{
					if (i < _allLabels.Count)
					{
						ActivateHiddenObject(SelectedItems[i], _allLabels[i]);	
					}
				}
				else
				{
					ActivateHiddenObject(SelectedItems[i], null);	
				}
			}

			// UpdateHOItems sets captions, colors and visibility; UpdateHOState finishes the round
			// when the state is Started and nothing was selected.
			UpdateHOItems();

			UpdateHOState();

			if (OnHOBegin != null)
			{
				OnHOBegin();
			}
		}

		/// <summary>
		/// Adds an item to SelectedItems, merging it into its parent's advHOItemGroup when the
		/// parent has one; the item's parent transform must exist. An already selected group with
		/// the same name is reused, so same-named groups form one entry. The item is marked in
		/// game, which saves its state, and gets a ClickableObject if it lacks one.
		/// </summary>
		public void AddHiddenObject(advHOItem item)
		{
			if (item == null)
				return;

			advHOItemGroup newItemGroup = item.transform.parent.GetComponent<advHOItemGroup>();
			if (newItemGroup)
			{
				foreach (advHOItemBase selectedItem in SelectedItems)
				{
					advHOItemGroup itemGroup = selectedItem as advHOItemGroup;
					if (itemGroup && itemGroup.name == newItemGroup.name)
					{
						newItemGroup = itemGroup;
						break;
					}
				}
			}

			if (newItemGroup != null)
			{
				if (!SelectedItems.Contains(newItemGroup))
				{
					SelectedItems.Add(newItemGroup);
				}
				newItemGroup.AddHOItem(item);
				item.Group = newItemGroup;
			}
			else
			{
				if (!SelectedItems.Contains(item))
				{
					SelectedItems.Add(item);
				}
			}

			item.SetInGame(true);

            NGUITools.AddMissingComponent<ClickableObject>(item.gameObject);
		}

		/// <summary>
		/// Dispatches on the runtime type of the entry.
		/// </summary>
		public void ActivateHiddenObject(advHOItemBase item, advHOLabel label)
		{
			if (IsItemGroup(item))
			{
				ActivateHiddenObjectGroup((advHOItemGroup)item, label);
			}
			else
			{
				ActivateHiddenObject((advHOItem)item, label);
			}
		}

		/// <summary>
		/// Members are activated without a label and only the group holds it, so HOItemFindEffect
		/// and OnHOItemFindEffectEnd reach the label through the group.
		/// </summary>
		void ActivateHiddenObjectGroup(advHOItemGroup group, advHOLabel label)
		{
			if (group != null)
			{
				List<advHOItem> items = group.GetHOItems();
				foreach (advHOItem item in items)
				{
					ActivateHiddenObject(item, null);
				}

				if (label != null)
				{
					group.Label = label;
					label.Item = group;
				}

				group.IsActive = true;
			}
		}

		/// <summary>
		/// Marks the item to find and enables its clickable; a null label leaves any existing
		/// binding untouched.
		/// </summary>
		public void ActivateHiddenObject(advHOItem item, advHOLabel label)
		{
			if (item != null)
			{
				item.SetToFind(true);

				ClickableObject c = item.gameObject.GetComponent<ClickableObject>();
				if (c) c.enabled = true;

				if (label != null)
				{
					item.Label = label;
					label.Item = item;
				}
			}
		}

		/// <summary>
		/// Gives freeLabel to the first entry in SelectedItems that has no label. Callers remove
		/// the found entry first, so it cannot take its own label back.
		/// </summary>
		void TryActivateNextHiddenObject(advHOLabel freeLabel)
		{
			foreach (advHOItemBase item in SelectedItems)
			{
				if (item.Label == null)
				{
                	// can find next element...   
					ActivateHiddenObject(item, freeLabel);
					break;
				}
			}
		}

		/// <summary>
		/// Returns true only for an item that is to find and is not locked, offscreen or already
		/// found. The found bit is set and saved before the effect runs, so repeated clicks during
		/// the effect return false.
		/// </summary>
		public bool HOItemFind(advHOItem item)
		{
			bool itemFinded = false;            

			if (item != null && item.IsToFind() && !item.IsLocked() && !item.IsOffscreen() && !item.IsFinded())
			{
				item.SetFinded(true);
				HOItemFindEffect(item);
				itemFinded = true;
			}

			return itemFinded;
		}

        /// <summary>
        /// Plays the find effect at the item's label, or at its group's label. Without a label or
        /// effect prefab, or if the instance is not a gzEffect, the end handler runs at once.
        /// Player movement stays locked until OnHOItemFindEffectEnd.
        /// </summary>
        protected virtual void HOItemFindEffect(advHOItem item)
        {
			if (item == null) return;

			item.gameObject.SetActive(true);
			item.IsEffect = true;
		    SingletonMB<GameManager>.Instance.LockMove = true;

            advHOLabel label = item.Label;
			advHOItemGroup group = GetItemGroup(item);
			if (group != null)
			{
				label = group.Label;
			}

            if (label == null || ItemFindEffectPrefab == null)
            {
				OnHOItemFindEffectEnd(item, null);
                return;
            }

			Camera itemCamera = GestureManager.FindObjectCamera(label.gameObject);
			// Maps the item's screen position under the main camera into the label camera's world
			// space, so the effect starts where the item was seen.
			Vector3 effectPosition = itemCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(item.transform.position));
			effectPosition.z = 0.0f;

			gzEffect effect = Instantiate(ItemFindEffectPrefab, effectPosition, new Quaternion()) as gzEffect;
			if (effect == null)
			{
				OnHOItemFindEffectEnd(item, null);
				return;
			}

			// The effect is parented to the label keeping its world position, then its local scale
			// is restored. The item is reparented under the effect the same way and moved to the
			// label's layer, so the label's camera draws it.
			Vector3 scale = effect.transform.localScale;
			effect.transform.SetParent(label.transform, true);
			effect.gameObject.layer = label.gameObject.layer;
			effect.transform.localScale = scale;

			scale = item.transform.localScale;
			item.transform.SetParent(effect.transform, true);
			item.transform.position = effectPosition;
			item.gameObject.layer = label.gameObject.layer;
			item.transform.localScale = scale;

			Renderer renderer = item.gameObject.GetComponent<Renderer>();
			if (renderer)
			{
				// A high sorting order within the effect's sorting layer draws the item over
				// lower-ordered renderers.
				renderer.sortingOrder = 1000;
				renderer.sortingLayerID = ItemSortingLayerIDDuringEffect;
			}

            effect.WaitForAnimation(() =>
                {
					OnHOItemFindEffectEnd(item, effect);
                });
        }

		private IEnumerator WaitAndEndEffect(advHOItem item, gzEffect effect, float waitTime)
		{
			yield return new WaitForSeconds(waitTime);

			OnHOItemFindEffectEnd(item, effect);
		}

		/// <summary>
		/// Ends a find. It unlocks movement, reparents the item to its label or the controller and
		/// removes its entry from SelectedItems; a group is removed only once its last member is
		/// found. A freed label goes to the next waiting entry, then OnHOItemFind is raised and
		/// items and round state are refreshed.
		/// </summary>
		public void OnHOItemFindEffectEnd(advHOItem item, gzEffect effect)
		{
			item.IsEffect = false;

			SingletonMB<GameManager>.Instance.LockMove = false;
            if(item.Label != null)
				item.transform.SetParent(item.Label.transform);
			else
                item.transform.SetParent(transform);

			// Emission stops at once so spawned particles can fade out; the effect object is
			// destroyed ten seconds later.
			if (effect)
            {
                ParticleSystem[] pss = effect.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem ps in pss)
                {
                    ps.enableEmission = false;
                }

				StartCoroutine(DelayedDestroyEffect(effect));
            }

			advHOItemGroup group = GetItemGroup(item);
			if (group != null)
			{
				group.RemoveHOItem(item);
				if (group.GetItemsCount() <= 0)
				{
					SelectedItems.Remove(group);

					if (group.Label != null)
					{
						group.Label.SetCaption(string.Empty);
						group.Label.Item = null;

						// can find next element...   
						TryActivateNextHiddenObject(group.Label);

						// Cleared only after the handover, since the next entry now holds this
						// label.
						group.Label = null;
						group.IsActive = false;
					}
				}
			}
			else
			{
				SelectedItems.Remove(item);

				if (item.Label != null)
				{
					item.Label.SetCaption(string.Empty);
					item.Label.Item = null;

					// can find next element...   
					TryActivateNextHiddenObject(item.Label);

					item.Label = null;
				}
			}

			// SetToFind false keeps the item out of GetActiveItems and HOItemFind from now on.
			item.SetToFind(false);
			item.SetFinded(true);

            if (OnHOItemFind != null)
            {
                OnHOItemFind(item);
            }

            UpdateHOItems();

            UpdateHOState();
		}

		IEnumerator DelayedDestroyEffect(gzEffect effect)
		{
			yield return new WaitForSeconds(10f);

            if (effect)
            {
				Destroy(effect.gameObject);
            }
		}

		private bool IsItemGroup(advHOItemBase item)
		{
			return (item as advHOItemGroup) != null;
		}

		/// <summary>
		/// Returns the group of a plain item, or null for groups, null input and ungrouped items.
		/// </summary>
		private advHOItemGroup GetItemGroup(advHOItemBase item)
		{
			advHOItemGroup group = null;
			advHOItem hoItem = item as advHOItem;
			if (hoItem)
			{
				group = hoItem.Group;
			}

			return group;
		}

        /// <summary>
        /// Handles every broadcast click; returns true only when the click found an item.
        /// </summary>
        bool OnItemClick(ClickableObject clickable)
        {
            bool retVal = false;

			advHOItem item = (advHOItem)clickable.gameObject.GetComponent<advHOItemBase>();
			if (item != null)
			{
				retVal = HOItemFind(item);
			}

            if(OnHOClick != null)
            {
                OnHOClick(clickable, item);
            }

            return retVal;
        }

		/// <summary>
		/// Refreshes items one frame after the event that started it.
		/// </summary>
		IEnumerator LateUpdateHOItems()
		{
			yield return null;

			UpdateHOItems();
		}

		/// <summary>
		/// The group is updated before its member.
		/// </summary>
		void UpdateHOItem(advHOItem item)
		{
			advHOItemGroup group = GetItemGroup(item);
			if (group != null)
			{
				group.UpdateState(this);
			}

			item.UpdateState(this);
		}

		void UpdateHOItems()
		{
			foreach (advHOItem item in AllItems)
			{
				if (item == null) continue;

				UpdateHOItem(item);
			}
		}

		/// <summary>
		/// Finishes the round only from Started and only once SelectedItems is empty, hiding the
		/// zooms first.
		/// </summary>
		void UpdateHOState()
		{
			if (State == HOState.Started && SelectedItems.Count <= 0)
			{
				HideAllZooms();
				ChangeState(HOState.Finished);
			}
		}

        /// <summary>
        /// Rebuilds SelectedItems from saved state in two passes. Preselected items come first, so
        /// they take the leading positions and the first labels in BeginHO, then the rest follow.
        /// Only items saved as in game and not found are added.
        /// </summary>
        void LoadHO()
        {
			foreach (advHOItem item in AllItems)
			{
				if (item.Preselect || PreSelectItems.Contains(item.name))
				{
					item.LoadState();

					if (item.IsInGame() && !item.IsFinded())
					{
						AddHiddenObject(item);
					}
				}
			}

			foreach (advHOItem item in AllItems)
			{
				if (item.Preselect || PreSelectItems.Contains(item.name))
					continue;

                item.LoadState();

				if (item.IsInGame() && !item.IsFinded())
				{
					AddHiddenObject(item);
				}
            }
        }

		/// <summary>
		/// Only non-move actions refresh items here; level activation and deactivation trigger
		/// their own refresh.
		/// </summary>
		void OnActionExecuteFinish(advAction action)
		{
			if (!action.bMove)
			{
				StartCoroutine(LateUpdateHOItems());
			}
		}

		void HandleOnLevelActivated(RootObject level, bool bZoom)
		{
			StartCoroutine(LateUpdateHOItems());
		}

		void HandleOnLevelDeactivated(RootObject level, bool bZoom)
		{
			StartCoroutine(LateUpdateHOItems());
		}

		/// <summary>
		/// Returns the first item in AllItems with this object name, or null.
		/// </summary>
		public advHOItemBase GetHOItem(string itemName)
        {
            advHOItemBase retVal = null;
            foreach (advHOItem item in AllItems)
            {
                if (item == null) continue;
                if (item.name != itemName) continue;

                retVal = item;
                break;
            }

            return retVal;
        }

		/// <summary>
		/// Sorts the to-find members of each selected entry into the three lists, flattening
		/// groups. Offscreen is checked before locked, so an item that is both lands in
		/// offscreenItems.
		/// </summary>
		void GetActiveItems(List<advHOItem> availableItems, List<advHOItem> lockedItems, List<advHOItem> offscreenItems)
		{
			foreach (advHOItemBase item in SelectedItems)
			{
				advHOItem hoItem = item as advHOItem;
				if (hoItem)
				{
					if (hoItem.IsToFind())
					{
						if (hoItem.IsOffscreen())
						{
							offscreenItems.Add(hoItem);
						}
						else if (hoItem.IsLocked())
						{
							lockedItems.Add(hoItem);
						}
						else
						{
							availableItems.Add(hoItem);
						}
					}
				}
				else
				{
					advHOItemGroup itemGroup = item as advHOItemGroup;
					foreach (advHOItem groupItem in itemGroup.GetHOItems())
					{
						if (groupItem.IsToFind())
						{
							if (groupItem.IsOffscreen())
							{
								offscreenItems.Add(groupItem);
							}
							else if (groupItem.IsLocked())
							{
								lockedItems.Add(groupItem);
							}
							else
							{
								availableItems.Add(groupItem);
							}
						}
					}
				}
			}

		}

        /// <summary>
        /// Hints a random available item. Otherwise, for offscreen items, it looks in the current
        /// level for a player-triggered move-zoom action leading to the item's zoom scene. It
        /// points at that action and at the inventory visual or draggable object the action uses.
        /// Returns whether a hint was shown.
        /// </summary>
        public override bool Hint()
        {
            if (State != HOState.Started)
                return false;

			GameObject hintObject = null;
			GameObject usingObject = null;

			List<advHOItem> availableItems = new List<advHOItem>();
			List<advHOItem> lockedItems = new List<advHOItem>();
			List<advHOItem> offscreenItems = new List<advHOItem>();

			// check available
			GetActiveItems(availableItems, lockedItems, offscreenItems);

			if (availableItems.Count > 0)
			{
				hintObject = availableItems[Random.Range(0, availableItems.Count)].gameObject;
			}

			if (hintObject == null && offscreenItems.Count > 0)
			{
				// get current level
				RootObject currentZoom = SingletonMB<GameManager>.Instance.GetCurrentLevel();
				// get all level actions
				advActionMB[] zoomActions = currentZoom.GetComponentsInChildren<advActionMB>();

				// The loop goes on after a match, so the last offscreen item with a matching
				// action decides the hint.
				foreach (advHOItem offscreenItem in offscreenItems)
				{
					// get item zoom level
					RootObject itemZoom = SceneManager.GetSceneRoot(offscreenItem.transform);

					foreach (advActionMB action in zoomActions)
					{
						if (action.Action == null) continue;
						// Actions that cannot run, or that run at startup, automatically or
						// manually, are never hinted.
						if (!action.Action.CanExecute() || action.ExecuteAtStartup || action.AutoExecute || action.ManualExecute) continue;

						if (action.Action.bMoveZoom && action.Action.MoveToSceneName == itemZoom.name)
						{
							hintObject = action.gameObject;

							if (action.Action.UseItem)
							{
								// need not collected inventory item
								if (advInventoryManager.LoadPlayerHaveItem(action.Action.UseItem))
								{
									advInventoryItemVisual[] inventoryItems = FindObjectsOfType<advInventoryItemVisual>();
									foreach (advInventoryItemVisual inventoryItem in inventoryItems)
									{
										if (inventoryItem.InventoryItem == action.Action.UseItem)
										{
											usingObject = inventoryItem.gameObject;
											break;
										}
									}
								}
								else
								{
									// need not finded dragable item
									DragableObject[] dragableObjects = FindObjectsOfType<DragableObject>();
									foreach (DragableObject dragableObject in dragableObjects)
									{
										if (dragableObject.name == action.Action.Name )
										{
											usingObject = dragableObject.gameObject;
											break;
										}
									}
								}
							}

							break;
						}
					}
				}
			}

			if (hintObject)
				HintEvent(hintObject, usingObject, false);

			return hintObject != null;
        }

		/// <summary>
		/// Advances the round without play. It finds up to five available items; failing that, it
		/// executes up to five locked items' actions; failing that, it moves toward the first
		/// offscreen item.
		/// </summary>
		public override void CheatUse()
		{
			List<advHOItem> availableItems = new List<advHOItem>();
			List<advHOItem> lockedItems = new List<advHOItem>();
			List<advHOItem> offscreenItems = new List<advHOItem>();

			// check is has active items
			GetActiveItems(availableItems, lockedItems, offscreenItems);

			if (availableItems.Count > 0)
			{
				int count = 1;
				foreach (advHOItem availableItem in availableItems)
				{
					HOItemFind(availableItem);

					// count starts at 1 and is compared before incrementing, so the fifth
					// iteration breaks: at most five items.
					if (count ++ == 5)
					{
						break;	
					}
				}
			}
			else if (lockedItems.Count > 0)
			{
				int count = 1;
				foreach (advHOItem lockedItem in lockedItems)
				{
					advHOItemAction itemTemp = lockedItem as advHOItemAction;
					if (itemTemp && itemTemp.ActionMB && itemTemp.ActionMB.CanExecute())
					{
						itemTemp.ActionMB.Execute();
					}

					// Every locked item counts toward the five, whether or not its action ran.
					if (count ++ == 5)
					{
						break;	
					}
				}
			}
			else if (offscreenItems.Count > 0)
			{
				advHOItem item = offscreenItems[0];

				RootObject itemZoom = SceneManager.GetSceneRoot(item.transform);
				RootObject currentZoom = SingletonMB<GameManager>.Instance.GetCurrentLevel();
				RootObject parentZoom = SceneManager.GetSceneRoot(transform);

				// Outside the controller's scene, this runs every move action leading back to it;
				// inside it, it fires OnExecuted on the zoom actions leading to the item's zoom.
				if (currentZoom != parentZoom)
				{
					advActionMB[] npActions = currentZoom.GetComponentsInChildren<advActionMB>();
					foreach (advActionMB action in npActions)
					{
						if (action.Action == null) continue;

						if (action.Action.bMove && action.Action.MoveToSceneName == parentZoom.name)
						{
							action.Execute();
						}
					}
				}
				else
				{
					advActionMB[] npActions = currentZoom.GetComponentsInChildren<advActionMB>();
					foreach (advActionMB action in npActions)
					{
						if (action.Action == null) continue;

						if (action.Action.bMoveZoom && action.Action.MoveToSceneName == itemZoom.name)
						{
							action.Action.OnExecuted();
						}
					}
				}
			}
		}

    }
}
