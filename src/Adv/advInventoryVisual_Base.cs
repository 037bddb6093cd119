/*
 * Shows the player's inventory as a horizontal strip of item places on a generated child
 * "ScrollObject", with a window of NumberOfVisibleItems slots that can be moved by the Prev/Next
 * buttons, by dragging, or by ShowItem. Awake, OnEnable and the inventory events rebuild the strip
 * through Initialize, ResetScroll and InitializeItems. InitializeItems tears down through
 * DestroyItems, lays items out through CreateVisualItem, then UpdateInventoryAfterAddItem replays
 * the saved Shift and UpdateItems sets visibility and button states. Item-added events lock
 * gzInputManager.LockChangeState and play a flying effect or the add panel; the lock is released
 * when that finishes. Pending effect work sits in mDestroyListCoroutine so OnDisable can complete
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PRIRATIX;

namespace Adv
{
	public class advInventoryVisual_Base : MonoBehaviour
	{
		/// <summary>
		/// Duration in seconds of the DOTween scroll animation started by ScrollMove, which also
		/// returns this value as the time the caller should wait.
		/// </summary>
		const float ScrollMoveTime = .2f;

		public advInventoryManager Inventory;

		/// <summary>
		/// Local position of the first slot under ScrollObject. Each later item is placed
		/// ItemSize.x + DistanceBetweenItems further right: with ItemSize.x 80 and distance 10,
		/// slots sit at x0, x0+90, x0+180.
		/// </summary>
		public Vector2 FirstItemPosition;
		public Vector2 ItemSize;
		public float DistanceBetweenItems;
		/// <summary>
		/// Width of the visible window in slots. GetItemLocation and the Shift clamp in
		/// UpdateInventoryAfterAddItem use it.
		/// </summary>
		public int NumberOfVisibleItems;
		/// <summary>
		/// When true, UpdateItems turns off the sprites of items outside the centre window. When
		/// false, it forces every sprite on.
		/// </summary>
		public bool HideItems = true;
		/// <summary>
		/// Read only in CreateVisualItem when a slot is created. UpdateItems later sets each item's
		/// drag state from its visibility.
		/// </summary>
		public bool DragableItems = true;

		/// <summary>
		/// Prefab spawned by ShowItemAdding to fly the new item into its slot. When it is null, no
		/// effect plays and the input lock is released at once.
		/// </summary>
		public PRIRATIX.gzEffect ItemAddEffect;
		public PRIRATIX.gzEffect ItemReturnEffect;

		/// <summary>
		/// Panel name passed to advInventoryItemAddPanel.Show when an item is received with a
		/// panel.
		/// </summary>
		public string ItemAddPanelName = string.Empty;

		/// <summary>
		/// Child transform that holds every item place. Moving it scrolls the whole strip.
		/// </summary>
		protected Transform ScrollObject;
		/// <summary>
		/// Local position of ScrollObject at creation, restored by ResetScroll before every layout.
		/// </summary>
		protected Vector3 ScrollInitPos;
		/// <summary>
		/// End position of the running scroll tween. ShowItem jumps here when it cuts a tween
		/// short.
		/// </summary>
		protected Vector3 ScrollTargetPos = new Vector3 (0, 0, 0);
		/// <summary>
		/// Found globally by name, so these buttons can belong to another object in the scene.
		/// </summary>
		protected GameObject PrevBtn;
		protected GameObject NextBtn;

		/// <summary>
		/// Filled together with mItemsList when new visuals are created, so both hold one entry per
		/// slot in inventory order. An index into mItemsList is the slot's order on the strip.
		/// </summary>
		protected List<advInventoryItemVisual> VisualItems;
		protected List<advInventoryItemPlace> mItemsList;
		/// <summary>
		/// True while a tween moves ScrollObject. Button handlers ignore input and FixedUpdate does
		/// nothing while it is set.
		/// </summary>
		protected bool IsScrollMoving;
		/// <summary>
		/// Layout cursor: the local position for the next slot, advanced one step per placed item.
		/// </summary>
		protected Vector2 CurrPosition = Vector2.zero;

		/// <summary>
		/// Optional pane on the same object. Its timer is reset whenever the user scrolls.
		/// </summary>
		advDockingPane dockingPane;
		bool bInitialized = false;
		/// <summary>
		/// Drag component on ScrollObject that lets the user swipe the strip horizontally. Its
		/// collider is the touch area, and UpdateItems shifts the collider's offset so the area
		/// stays under the window while the strip moves.
		/// </summary>
		DragableObject dragableScroll;
		BoxCollider2D dragableScrollCollider;


		// Смещение сортировки для итемов относительно подложки инвентаря. Чтобы итемы всегда были поверх подложки.
		[Tooltip("Смещение сортировки для итемов относительно подложки инвентаря. Чтобы итемы всегда были поверх подложки.")]
		public int DSortItems = 100;

		/// <summary>
		/// Set just before this component calls advInventoryItemAddPanel.Show and cleared in
		/// OnItemAddPanelShown. The panel-shown handler uses it to tell panels opened from here
		/// apart from others.
		/// </summary>
		bool bFromCode = false;

		/// <summary>
		/// Index in mItemsList of the first visible item, recorded while a drag is in progress. -1
		/// means no snap is pending after the drag.
		/// </summary>
		int firstIndex = -1;

		/// <summary>
		/// Effects, cloned items and end callbacks still waiting on effect callbacks or coroutines.
		/// They are kept here so CheckCoroutines can finish them if the component is disabled
		/// first.
		/// </summary>
		private List<object> mDestroyListCoroutine = new List<object>();

		/// <summary>
		/// The instance most recently enabled or rebuilt. OnItemRemoved rebuilds only when the
		/// instance is this one.
		/// </summary>
		private static advInventoryVisual_Base mCurrentInventorySelect = null;
		public static advInventoryVisual_Base GetSelectedInventory()
		{
			return mCurrentInventorySelect;
		}

		/// <summary>
		/// Number of slot steps the strip is scrolled, which is the index of the first visible
		/// item. It is persisted in Profile under "Shift" in the GetSaveLocationName scope and
		/// reads as 0 when nothing was saved. SelectNext increments it and SelectPrev decrements
		/// it.
		/// </summary>
		public int Shift
		{
			get
			{
				if (Profile.IsLocalVarExist("Shift", GetSaveLocationName()))
				{
					return Profile.LoadLocalVar<int>("Shift", GetSaveLocationName());
				}
				else
				{
					return 0;
				}
			}
			set
			{
				Profile.SaveLocalVar<int>("Shift", value, GetSaveLocationName());
			}
		}

		/// <summary>
		/// Override to keep a separate saved Shift for a different inventory.
		/// </summary>
		protected virtual string GetSaveLocationName()
		{
			return "Inventory";
		}

		/// <summary>
		/// Order matters: Initialize creates ScrollObject and the lists that ResetScroll and
		/// InitializeItems use. The removal event is hooked only when an inventory is assigned.
		/// </summary>
		protected void Awake()
		{
			Initialize();
			ResetScroll();
			InitializeItems();
			if ((bool)Inventory)
			{
				Inventory.OnItemRemoved += OnItemRemoved;
			}
		}

		/// <summary>
		/// Moves the removal subscription from the old manager to the new one. When the component
		/// is inactive, the rebuild is skipped; the next OnEnable then finds the visuals out of
		/// sync through CheckInit and rebuilds.
		/// </summary>
		public void SetNewInventory(advInventoryManager inv)
		{
			if (Inventory != inv)
			{
				Inventory.OnItemRemoved -= OnItemRemoved;
				inv.OnItemRemoved += OnItemRemoved;
				Inventory = inv;
				if (!isActiveAndEnabled)
				{
					return;
				}

				if (!bInitialized)
				{
					Initialize();
				}
				ResetScroll();
				InitializeItems();
			}
		}

		/// <summary>
		/// Creates new lists and a new scroll object, and finds the buttons. Buttons get depth own
		/// + DSortItems + 1 and items get own + DSortItems, so with a backing depth of 5 items draw
		/// at 105 and buttons at 106, on top of them.
		/// </summary>
		protected void Initialize()
		{
			dockingPane = GetComponent<advDockingPane>();
			VisualItems = new List<advInventoryItemVisual>();
			mItemsList = new List<advInventoryItemPlace>();
			ScrollObject = CreateScrollObject();
			if (ScrollObject)
			{
				ScrollInitPos = ScrollObject.localPosition;
			}
			// GameObject.Find only sees active objects and returns the first match in the scene.
			PrevBtn = GameObject.Find("Prev");
			NextBtn = GameObject.Find("Next");
			// Если название кнопок изменено
			if (PrevBtn == null)
			{
				PrevBtn = GameObject.Find("Prev(Clone)");
			}
			if (NextBtn == null)
			{
				NextBtn = GameObject.Find("Next(Clone)");
			}
			UISprite myspr = GetComponent<UISprite>();
			UISprite spr = PrevBtn ? PrevBtn.GetComponent<UISprite>() : null;
			UISprite spr2 = NextBtn ? NextBtn.GetComponent<UISprite>() : null;
			if (myspr)
			{
				if (spr)
				{
					spr.depth = myspr.depth + DSortItems + 1;
				}
				if (spr2)
				{
					spr2.depth = myspr.depth + DSortItems + 1;
				}
			}
			bInitialized = true;
		}

		/// <summary>
		/// Unity's overloaded == also treats destroyed components as null, so this catches visuals
		/// destroyed from outside.
		/// </summary>
		private bool CheckForNull()
		{

			foreach (advInventoryItemVisual vitem in VisualItems)
			{
				if (vitem == null)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns true only when there is exactly one live visual for each player item, matched by
		/// reference. On any mismatch it rebuilds through Reset and returns false.
		/// </summary>
		private bool CheckInit()
		{
			bool bFound = false;
			List<advInventoryItem> items = Inventory.GetAllPlayerItems();

			if (CheckForNull())
			{
				Reset();
				return false;
			}
			if (items.Count == VisualItems.Count)
			{
				foreach (advInventoryItem item in items)
				{
					bFound = false;
					foreach (advInventoryItemVisual vitem in VisualItems)
					{
						if (vitem.InventoryItem == item)
						{
							bFound = true;
							break;
						}
					}
					if (!bFound)
					{
						Reset();
						return false;
					}
				}
			}
			else
			{
				Reset();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Rebuilds from scratch: scroll back to its initial position, then relayout, which
		/// reapplies the saved Shift.
		/// </summary>
		private void Reset()
		{
			if (!bInitialized)
			{
				Initialize();
			}
			ResetScroll();
			InitializeItems();
		}

		/// <summary>
		/// Hooks the static action and panel events while enabled and makes this the selected
		/// inventory. When already built, it rebuilds only if the items changed; otherwise
		/// RecalcParents pulls back any places that were moved out of the strip.
		/// </summary>
		protected void OnEnable()
		{
			advActionsManager.OnActionExecuteFinish += OnActionExecuteFinish;
			advInventoryItemAddPanel.OnShown += OnItemAddPanelShown;
			advInventoryItemAddPanel.OnClose += OnItemAddPanelClose;

			mCurrentInventorySelect = this;

			if (!bInitialized)
			{
				Initialize();
				ResetScroll();
				InitializeItems();
			}
			else
			{
				if (CheckInit())
				{
					RecalcParents();
				}
			}
		}

		/// <summary>
		/// Checks that every place is parented to ScrollObject. At the first stray place it resets
		/// the cursor and the scroll, and restarts the loop from index 0 (i = -1 then i++). From
		/// then on the cursor advances for every valid place. Only stray places are moved, but each
		/// one lands at the slot its index implies. Example: places 0 and 1 are in place and 2 is
		/// stray. The loop restarts, and place 2 is reattached at FirstItemPosition + 2 steps.
		/// </summary>
		protected virtual bool RecalcParents()
		{
			bool bRecalced = false;
			if (ScrollObject)
			{
				for (int i = 0; i < mItemsList.Count; i++)
				{
					advInventoryItemPlace place = mItemsList[i];
					if (place == null || place.InventoryItemVisual == null)
					{
						Debug.LogError("advInventoryItemPlace null");
						continue;
					}
					
					if (place != null && place.transform.parent != ScrollObject)
					{
						if (!bRecalced)
						{
							bRecalced = true;
							CurrPosition = FirstItemPosition;
							ResetScroll();
							if (i > 0)
							{
								i = -1;
								continue;
							}
						}
						
						place.transform.parent = ScrollObject;
						place.transform.localScale = new Vector3(1,1,1);
						place.transform.localPosition = CurrPosition;
						// Toggling active runs the place's OnDisable/OnEnable handlers so its
						// components refresh after the reparent.
						place.gameObject.SetActive(false);
						place.gameObject.SetActive(true);
					}
					
					if (bRecalced)
					{
						CurrPosition.x += ItemSize.x + DistanceBetweenItems;
					}
				}
			}
			if (bRecalced)
			{
				// The scroll was reset above, so the saved Shift has to be replayed and visibility
				// recalculated.
				UpdateInventoryAfterAddItem();
			}
			return bRecalced;
		}

		/// <summary>
		/// Completes the pending entries in insertion order. Effects and clones are destroyed
		/// immediately and callbacks are invoked. For an item-add effect, the end callback is
		/// queued before the effect, so it runs before the effect is destroyed.
		/// </summary>
		private void CheckCoroutines()
		{
			foreach (object obj in mDestroyListCoroutine)
			{
				// Skips entries already gone: null, or reporting "null" from ToString, as a
				// destroyed UnityEngine.Object does.
				if (obj == null || (obj != null && obj.ToString() == "null"))
				{
					continue;
				}

				if (obj is gzEffect)
				{
					DestroyImmediate(((gzEffect)obj).gameObject);
				}
				else if (obj is GameObject)
				{
					DestroyImmediate((GameObject)obj);
				}
				else if (obj is gzEffect.AnimationDelegate)
				{
					((gzEffect.AnimationDelegate)obj).Invoke();
				}
			}
			mDestroyListCoroutine.Clear();
		}

		protected void OnDisable()
		{
			// Если компонент отключен, все корутины удаляются. Все кто мог быть отправлен в корутины, должны сейчас отработать
			CheckCoroutines();

			advActionsManager.OnActionExecuteFinish -= OnActionExecuteFinish;
			advInventoryItemAddPanel.OnShown -= OnItemAddPanelShown;
			advInventoryItemAddPanel.OnClose -= OnItemAddPanelClose;
			// Releases the input lock here too, so a disable that cuts an add animation short does
			// not leave input locked.
			gzInputManager.LockChangeState = false;
		}

		/// <summary>
		/// Reacts only to items in the inventory's full list. It locks input, rebuilds the strip,
		/// then shows the panel or the flying effect. The lock is released by DelayedDestroyItem,
		/// by the panel close callback, by OnDisable, or by the early exits in ShowItemAdding.
		/// </summary>
		public void OnItemAdded(advInventoryItem item, Vector3 worldPos, bool bShowPanel)
		{
			if (Inventory.GetAllItems(false).Contains(item))
			{
				gzInputManager.LockChangeState = true;

				Reset();

				if (bShowPanel)
				{
					ShowItemAddingWithPanel(item);
				}
				else
				{
					ShowItemAdding(item, worldPos);
				}
			}
		}

		/// <summary>
		/// The effect's start point is the centre of the action object's 2D collider bounds, else
		/// of its 3D collider. With no collider or no component it stays at the world origin.
		/// </summary>
		void OnActionExecuteFinish(advAction action)
		{
			if (action.RecieveItem != null)
			{
				Vector3 pos = new Vector3();
				bool bShowPanel = false;

				advActionMB comp = advActionsManager.GetActionMB(action);
				if (comp != null)
				{
					Collider2D col = comp.GetComponent<Collider2D>();
					if (col != null)
					{
						pos = col.bounds.center;
					}
					else
					{
						Collider col1 = comp.GetComponent<Collider>();
						if (col1 != null)
						{
							pos = col1.bounds.center;
						}
					}
					bShowPanel = comp.bReceiveItemWithPanel;
				}
				OnItemAdded(action.RecieveItem, pos, bShowPanel);
			}
		}

		/// <summary>
		/// Only the selected inventory rebuilds. Passing the removed item lets the container's
		/// RemoveOrDetach hand back a place, which InitializeItems reuses if its item is still
		/// owned.
		/// </summary>
		void OnItemRemoved(advInventoryItem item)
		{
			if (!bInitialized)
				return;
			if (Inventory.GetAllItems(false).Contains(item) && mCurrentInventorySelect == this)
			{
				ResetScroll();
				InitializeItems(item);
			}
		}

		/// <summary>
		/// Callers have already moved ScrollObject instantly to the end position, so this snaps it
		/// back to startPos and tweens to endPos. When a tween is already running, the call does
		/// nothing and returns 0.
		/// </summary>
		protected float ScrollMove(Vector3 startPos, Vector3 endPos)
		{
			float timeInterval = 0;
			if (!IsScrollMoving)
			{
				IsScrollMoving = true;
				ScrollObject.localPosition = startPos;
				ScrollTargetPos = endPos;
				ScrollObject.DOLocalMove(endPos, ScrollMoveTime)
					.OnComplete(() => 
                    {
                        ScrollMoveEnd(startPos, endPos);
                    });
				timeInterval = ScrollMoveTime;
			}
			return timeInterval;
		}

		/// <summary>
		/// Clears the moving flag first so that UpdateItems and the subclass hook see the strip at
		/// rest.
		/// </summary>
		void ScrollMoveEnd(Vector3 startPos, Vector3 endPos)
		{
			IsScrollMoving = false;
			UpdateItems();
			OnScrollMoveEnd(startPos, endPos);
		}

		protected virtual void OnScrollMoveEnd(Vector3 startPos, Vector3 endPos)
		{}

		/// <summary>
		/// Steps the strip one slot to the right with no bounds check. The callers own any
		/// animation and the button states that prevent overscrolling.
		/// </summary>
		protected virtual void SelectPrev()
		{
			float offsetItemsWidth = ItemSize.x + DistanceBetweenItems;
			Vector3 position = ScrollObject.localPosition;
			position.x += offsetItemsWidth;
			ScrollObject.localPosition = position;
			--Shift;
		}

		protected virtual void SelectNext()
		{
			float offsetItemsWidth = ItemSize.x + DistanceBetweenItems;
			Vector3 position = ScrollObject.localPosition;
			position.x -= offsetItemsWidth;
			ScrollObject.localPosition = position;
			++Shift;
		}

		/// <summary>
		/// Captures the position before and after the instant step, then animates between them. The
		/// step and the Shift change still apply even if ScrollMove is skipped.
		/// </summary>
		public void OnPrevButton()
		{
			if (IsScrollMoving)
				return;
			Vector3 start = ScrollObject.localPosition;
			SelectPrev();
			Vector3 end = ScrollObject.localPosition;
			ScrollMove(start, end);
			if (dockingPane)
			{
				dockingPane.ResetTimer();
			}
		}
		
		public void OnNextButton()
		{
			if (IsScrollMoving)
				return;
			Vector3 start = ScrollObject.localPosition;
			SelectNext();
			Vector3 end = ScrollObject.localPosition;
			ScrollMove(start, end);
			if (dockingPane)
			{
				dockingPane.ResetTimer();
			}
		}

		/// <summary>
		/// Finds the buttons again if they were destroyed. It clears and resets onClick on every
		/// call, so the shared buttons call only the inventory that updated them last. A button
		/// about to be disabled is first forced instantly to Normal unless it is already Disabled.
		/// </summary>
		public void UpdateNextPrev(bool bPrevEnabled, bool bNextEnabled)
		{
			if (!PrevBtn)
			{
				PrevBtn = GameObject.Find("Prev");
				if (PrevBtn == null)
				{
					PrevBtn = GameObject.Find("Prev(Clone)");
				}
			}
			if (!NextBtn)
			{
				NextBtn = GameObject.Find("Next");
				if (NextBtn == null)
				{
					NextBtn = GameObject.Find("Next(Clone)");
				}
			}
			if (PrevBtn)
			{
				UIButton btn = PrevBtn.GetComponent<UIButton>();
				if (btn)
				{
					if (btn.onClick != null)
					{
						btn.onClick.Clear();
						EventDelegate.Set(btn.onClick, () => 
                            {
                                OnPrevButton();
                            });
					}
					if (!bPrevEnabled && btn.state != UIButtonColor.State.Disabled)
					{
						btn.SetState(UIButtonColor.State.Normal, true);
					}
					btn.isEnabled = bPrevEnabled;
				}
			}
			if (NextBtn)
			{
				UIButton btn = NextBtn.GetComponent<UIButton>();
				if (btn)
				{
					if (btn.onClick != null)
					{
						btn.onClick.Clear();
						EventDelegate.Set(btn.onClick, () => 
                            {
                            	OnNextButton();
                            });
					}
					if (!bNextEnabled && btn.state != UIButtonColor.State.Disabled)
					{
						btn.SetState(UIButtonColor.State.Normal, true);
					}
					btn.isEnabled = bNextEnabled;
				}
			}
		}

		/// <summary>
		/// Builds the strip root at local origin on this object's layer. It adds a horizontal-only
		/// DragableObject with a high Priority and a BoxCollider2D of fixed size and offset as its
		/// touch area.
		/// </summary>
		Transform CreateScrollObject()
		{
			GameObject obj = new GameObject();
			obj.name = "ScrollObject";
			Transform scr = obj.transform;
			scr.parent = transform;
			scr.gameObject.layer = transform.gameObject.layer;
			scr.localPosition = new Vector3(0,0,0);
			scr.rotation = new Quaternion(0,0,0,0);
			scr.localScale = new Vector3(1,1,1);
			dragableScroll = obj.gameObject.AddComponent<DragableObject>();
			dragableScroll.AllowTouchDisabledZones = true;
			dragableScroll.SetReturnBack(false);
			dragableScroll.Priority = 100000;
            dragableScroll.enabled = true;
            dragableScroll.direction = PRIRATIX.DragableObject.directionStyle.HorizontalMove;
            dragableScroll.Restriction = PRIRATIX.DragableObject.RestrictionStyle.Horizontal;
			dragableScroll.allowClickClick = false;
			dragableScrollCollider = obj.gameObject.AddComponent<BoxCollider2D>();
			dragableScrollCollider.size = new Vector2 (850, 100);
			dragableScrollCollider.offset = new Vector2 (20, -25);
            return scr;
		}

		/// <summary>
		/// While the user drags, it records the first visible index each physics step. After
		/// release, it tweens the strip so that the item lands exactly at FirstItemPosition.
		/// Example: FirstItemPosition.x 0, scroll x -130, item at 180. Then offsetScroll is 130 and
		/// nextX is 50; moving by -50 puts the scroll at -180 and the item at 0.
		/// </summary>
		void FixedUpdate()
		{
			if (IsScrollMoving)
			{
				return;
			}

			if (dragableScroll.DragStarted)
			{
				firstIndex = UpdateItems();
				if (dockingPane)
				{
					dockingPane.ResetTimer();
				}
			}
			else if (firstIndex != -1)
			{
				// Distance from the strip origin to the window's first slot, in strip coordinates.
				float offsetScroll = FirstItemPosition.x - ScrollObject.localPosition.x;
				float xx = mItemsList[firstIndex].transform.localPosition.x;

				float nextX = xx - offsetScroll;

				IsScrollMoving = true;
				Vector3 offsetPos = new Vector3(nextX, 0, 0);
				ScrollObject.DOBlendableLocalMoveBy (-offsetPos, .1f)
					.OnComplete(() =>
                    {
                        IsScrollMoving = false;
                        UpdateItems();
                        firstIndex = -1;
                    });
			}
		}

		/// <summary>
		/// Returns the strip to the position recorded at creation. Layout and Shift replay assume
		/// this starting point.
		/// </summary>
		protected virtual void ResetScroll()
		{
			if (ScrollObject == null)
			{
				Debug.LogError("advInventoryVisual::ResetScroll: ScrollObject == null");
				return;
			}
			ScrollObject.localPosition = ScrollInitPos;
		}

		/// <summary>
		/// Copies the live visuals first, so the loop does not depend on VisualItems while the
		/// container changes objects. Places go back to the shared container through
		/// RemoveOrDetach; the last place it returns is passed back to the caller. A visual without
		/// a place has only its component destroyed. Both lists are cleared even when ScrollObject
		/// is missing.
		/// </summary>
		private advInventoryItemPlace DestroyItems(advInventoryItem itemFullDestroy = null)
		{
			advInventoryItemPlace item = null;

			List<advInventoryItemVisual> temp = new List<advInventoryItemVisual>();
			if (ScrollObject)
			{
                for (int i = 0; i < VisualItems.Count; i++)
                {
                    advInventoryItemVisual visualItem = VisualItems[i];

                    if (!visualItem)
                        continue;

                    temp.Add(visualItem);
                }
            }

			foreach (advInventoryItemVisual visualItemIter in temp)
			{
				if (visualItemIter == null || (visualItemIter != null && visualItemIter.gameObject == null))
					continue;

				if (visualItemIter.InventoryItemPlace != null)
				{
					advInventoryItemPlace place = advInventoryItemsVisualContainer.GetInstance().RemoveOrDetach(visualItemIter.InventoryItemPlace, itemFullDestroy);
					if (place != null)
					{
						item = place;
					}
				}
				else
				{
					Object.DestroyImmediate(visualItemIter);
				}
			}
			if (VisualItems != null)
			{
				VisualItems.Clear();
			}
			if (mItemsList != null)
			{
				mItemsList.Clear();
			}
			return item;
		}

		/// <summary>
		/// Public entry for a full rebuild with nothing kept back.
		/// </summary>
		public void _InitializeItems()
		{
			InitializeItems();
		}

		protected virtual void InitializeItems()
		{
			InitializeItems(null);
		}

		/// <summary>
		/// Rebuilds the strip from FirstItemPosition in the inventory's player-item order. A place
		/// handed back by DestroyItems is reused at the cursor when its item is still owned. Every
		/// other item gets a visual from the container. UpdateInventoryAfterAddItem then replays
		/// Shift.
		/// </summary>
		protected virtual void InitializeItems(advInventoryItem itemFullDestroy)
		{
			mCurrentInventorySelect = this;

			advInventoryItemPlace temp = DestroyItems(itemFullDestroy);
			CurrPosition = FirstItemPosition;
			foreach (advInventoryItem item in Inventory.GetAllPlayerItems())
			{
				if (temp != null && item == temp.InventoryItemVisual.InventoryItem)
				{
					VisualItems.Add(temp.InventoryItemVisual);
					mItemsList.Add(temp);
					temp.transform.localPosition = CurrPosition;
					CurrPosition.x += ItemSize.x + DistanceBetweenItems;
					continue;
				}
				CreateVisualItem(item);
			}
			
			UpdateInventoryAfterAddItem();
		}

		/// <summary>
		/// For a multi-part item (TotalCount &gt; 1) an existing visual is reused, so repeated
		/// entries share one slot and the cursor does not advance. When fewer parts are saved than
		/// needed, drag is disabled: with TotalCount 3 and 2 saved, the item cannot be dragged.
		/// </summary>
		void CreateVisualItem(advInventoryItem item)
		{
            bool bDisabled = false;
			if (item.TotalCount > 1)
			{
				if (advInventoryManager.LoadPlayerItemTotalCount(item) < item.TotalCount)
				{
					bDisabled = true;
				}
			}

			advInventoryItemVisual visualItem = null;
			if (item.TotalCount > 1)
			{
				visualItem = GetVisualItem(item);
			}

			if (visualItem == null)
			{
				visualItem = advInventoryItemsVisualContainer.GetInstance().GetVisualItem(item);

				if (visualItem == null)
				{
					Debug.LogError("Error creating inventory item visual " + item.Name + "!");
					return;
				}
				
				VisualItems.Add(visualItem);
				
				// The container returns the visual already parented under its place, and the place
				// is the object that gets laid out on the strip.
				advInventoryItemPlace inventoryItemPlace = visualItem.transform.parent.GetComponent<advInventoryItemPlace>();
				UISprite visualSprite = visualItem.GetComponent<UISprite>();
				if (visualSprite != null)
				{
					UISprite mysprite = gameObject.GetComponent<UISprite>();
					if (mysprite)
					{
						visualSprite.depth = mysprite.depth + DSortItems;
					}
				}
				
				
				mItemsList.Add(inventoryItemPlace);

				inventoryItemPlace.gameObject.SetActive(true);
				inventoryItemPlace.transform.parent = ScrollObject;
				inventoryItemPlace.transform.localScale = new Vector3(1, 1, 1);
				inventoryItemPlace.transform.localPosition = CurrPosition;
				
				CurrPosition.x += ItemSize.x + DistanceBetweenItems;
			}
			
			DragableObject drag = visualItem.GetComponent<DragableObject>();
			if (drag)
			{
				if (!DragableItems)
				{
					drag.enabled = false;
				}
				else
				{
					drag.enabled = !bDisabled;
				}
			}
			// Toggling active restarts the visual's handlers so its new parent and depth take
			// effect.
			visualItem.gameObject.SetActive(false);
			visualItem.gameObject.SetActive(true);
			
			if (visualItem.InventoryItemPlace != null)
			{
				visualItem.InventoryItemPlace.gameObject.SetActive(false);
				visualItem.InventoryItemPlace.gameObject.SetActive(true);
			}
		}

		void UpdateInventoryAfterAddItem()
		{
            // The window spans from the first slot to the last visible slot, in strip coordinates,
            // with 1 unit of margin on each side.
            float start = FirstItemPosition.x - ScrollObject.localPosition.x - 1;
			float end = start + (ItemSize.x + DistanceBetweenItems) * ((float)NumberOfVisibleItems - 1) + 1;

			// Negative overflow of the strip beyond the window. With step 90, 5 items and 3
			// visible, the window is 182 wide and the strip 360, giving -178.
			dragableScroll.contentSize = -((ItemSize.x + DistanceBetweenItems) * ((float)mItemsList.Count - 1) - (end - start));
			if (mItemsList.Count <= NumberOfVisibleItems)
			{
				dragableScroll.enabled = false;
			}
			else
			{
				dragableScroll.enabled = true;
			}

			// Clamps the saved Shift to 0..count-visible. With 5 items and 3 visible, a saved 4
			// becomes 2; with 2 items and 3 visible, the result -1 becomes 0.
			int countItems = Inventory.GetAllPlayerItems().Count;
			int next = Shift;
			if (next >= countItems - NumberOfVisibleItems)
			{
				next = countItems - NumberOfVisibleItems;
			}
			if (next < 0)
			{
				next = 0;
			}

			int protect = 0;
			// Replays the steps from the reset position without animation. The 1000 limit bounds
			// the loop.
			for (int i = 0; i < next; i++)
			{
				SelectNext();

				if (protect++ > 1000)
				{
					break;
				}
			}

			Shift = next;

			UpdateItems();
		}

		// returns index of the first visible item
		// or -1 if no item is visible
		public int UpdateItems()
		{
			// For each place it sets sprite, drag and click from whether the item is in the
			// window. Visible multi-part items stay undraggable until all parts are owned. Prev is
			// enabled when any item lies left of the window and Next when any lies right. This
			// local firstIndex is separate from the field; FixedUpdate stores the returned value.
			bool prevEnabled = false;
			bool nextEnabled = false;
			int firstIndex = -1;
			if (ScrollObject)
			{
				foreach (advInventoryItemPlace itemVisual in mItemsList)
				{
                    advInventoryItem inventoryItem = itemVisual.InventoryItemVisual.InventoryItem;
                    
                    advInventoryItemVisual itemVisualSingle = itemVisual.InventoryItemVisual;
                    if (itemVisualSingle && inventoryItem)
                    {
                        ItemLocation location = GetItemLocation (itemVisual.InventoryItemVisual);
                        bool visible = location == ItemLocation.Center;
                        UISprite visualSprite = itemVisual.InventoryItemVisual.GetSprite ();
                        if (HideItems)
                        {
                            if (visualSprite && visualSprite.enabled != visible)
                            {
                                visualSprite.enabled = visible;
                            }
                        }
                        else
                        {
                            if (visualSprite && !visualSprite.enabled)
                            {
                                visualSprite.enabled = true;
                            }
                        }
                        DragableObject drag = itemVisual.InventoryItemVisual.GetDrag ();
                        drag.enabled = visible;
                        if (visible)
                        {
                            if (firstIndex == -1)
                            {
                                firstIndex = mItemsList.IndexOf (itemVisual);
                            }
                            if (inventoryItem.TotalCount > 1)
                            {
                                if (advInventoryManager.LoadPlayerItemTotalCount(inventoryItem) < inventoryItem.TotalCount)
                                {
                                    drag.enabled = false;
                                }
                            }
                        }
                        ClickableObject click = itemVisual.GetClickItem ();
                        if (click)
                        {
                            click.enabled = visible;
                        }
                        if (location == ItemLocation.Left)
                        {
                            prevEnabled = true;
                        }
                        if (location == ItemLocation.Right)
                        {
                            nextEnabled = true;
                        }
                    }
				}
				// Negating the scroll x keeps the drag area fixed in place while the strip moves
				// under it.
				dragableScrollCollider.offset = new Vector2 (ScrollObject.transform.localPosition.x * -1.0f, 0);
			}

			UpdateNextPrev (prevEnabled, nextEnabled);

			return firstIndex;
		}

		protected enum ItemLocation
		{
			Left = 0,
			Center,
			Right
		};

		/// <summary>
		/// Compares the place's x in strip coordinates with the window, widened by 100 on the left
		/// and 101 on the right. Example: FirstItemPosition.x 0, scroll x -120, step 120, 3 visible
		/// gives a window of 20..461. The place at 0 is Left, those at 120 to 360 are Center, and
		/// the one at 480 is Right.
		/// </summary>
		ItemLocation GetItemLocation(advInventoryItemVisual item)
		{
			ItemLocation loc = ItemLocation.Center;
			float start = FirstItemPosition.x - ScrollObject.localPosition.x - 100;
			float end = start + (ItemSize.x + DistanceBetweenItems) * ((float)NumberOfVisibleItems - 1) + 200;

			if (item.transform.parent.localPosition.x < start)
			{
				loc = ItemLocation.Left;
			}
			else if (item.transform.parent.localPosition.x > end + 1)
			{
				loc = ItemLocation.Right;
			}
			return loc;
		}

		/// <summary>
		/// Searches only objects under ScrollObject, unlike GetVisualItem, which searches the
		/// VisualItems list.
		/// </summary>
		advInventoryItemVisual GetItemVisual(advInventoryItem item)
		{
			foreach (Transform trans in ScrollObject)
			{
				advInventoryItemVisual comp = trans.GetComponentInChildren<advInventoryItemVisual>();
				if (comp != null && comp.InventoryItem == item)
				{
					return comp;
				}
			}
			return null;
		}

		/// <summary>
		/// Opens the docking pane, finishes any running tween at its target, then steps the strip
		/// until the item is in the Center window, with the direction taken from the side the item
		/// lies on. Each step also updates Shift, so the view persists. It returns the longer of
		/// the pane's time and the scroll time.
		/// </summary>
		public float ShowItem(advInventoryItem item, float dockingPaneStandTime = 2.0f, bool bImmediate = false, bool bOpenDockingPane = true)
		{
			float timeInterval = 0;
			if (dockingPane == null)
			{
				dockingPane = gameObject.GetComponent<advDockingPane>();
			}
			if (bOpenDockingPane && dockingPane)
			{
				timeInterval = dockingPane.Open(dockingPaneStandTime);
			}
			if (ScrollObject == null)
			{
				Debug.LogError("advInventoryVisual::ShowItem: ScrollObject == null");
				return timeInterval;
			}
			if (IsScrollMoving)
			{
				ScrollObject.DOComplete();
				ScrollObject.localPosition = ScrollTargetPos;
				IsScrollMoving = false;
			}
			Vector3 startPos = ScrollObject.localPosition;
			advInventoryItemVisual itemVisual = GetItemVisual(item);
			if (itemVisual == null)
			{
				Debug.LogError("advInventoryVisual::ShowItem: itemVisual == null");
				return timeInterval;
			}
			int protect = 0;
			ItemLocation loc = GetItemLocation(itemVisual);
			while (loc != ItemLocation.Center)
			{
				if (loc == ItemLocation.Left)
				{
					SelectPrev();
				}
				else
				{
					SelectNext();
				}
				loc = GetItemLocation(itemVisual);

				if (protect ++ > 1000)
				{
					break;
				}
			}
			if (!bImmediate)
			{
				timeInterval = Mathf.Max(timeInterval, ScrollMove(startPos, ScrollObject.localPosition));
			}
			else
			{
                UpdateItems();
			}
			return timeInterval;
		}
		/// <summary>
		/// Brings the item into view immediately, then flies a clone of its visual inside the
		/// effect from the point of the action. Both early exits release the input lock because no
		/// effect end will do it.
		/// </summary>
		void ShowItemAdding(advInventoryItem item, Vector3 startPosInWorldCoord)
		{
			advInventoryItemVisual visualItem = GetVisualItem(item);
			if (visualItem == null)
			{
				gzInputManager.LockChangeState = false;
				return;
			}
			
			ShowItem(item, 2.0f, true, true);

			if (ItemAddEffect != null)
			{
				// Converts the world point to screen space through the main camera, then back to
				// world space through the camera that renders the inventory.
				Vector3 startPos = GestureManager.FindObjectRenderCamera(visualItem.gameObject).ScreenToWorldPoint(Camera.main.WorldToScreenPoint(startPosInWorldCoord));

				startPos.z = 0;
				gzEffect effect = Object.Instantiate(ItemAddEffect, startPos, new Quaternion()) as gzEffect;
				if (effect != null)
				{
					Vector3 localScale = effect.transform.localScale;
					effect.transform.SetParent(visualItem.transform.parent, true);
					effect.gameObject.layer = visualItem.gameObject.layer;
					effect.transform.localScale = localScale;
					 
					GameObject effectItem = Object.Instantiate(visualItem.gameObject, Vector3.zero, new Quaternion()) as GameObject;
					if (effectItem)
					{
						effectItem.transform.SetParent(effect.transform, true);
						effectItem.transform.localPosition = Vector3.zero;
						effectItem.transform.localScale = visualItem.transform.localScale;
						DragableObject drag = effectItem.GetComponent<DragableObject>();
						if (drag)
						{
							drag.enabled = false;
						}
						UISprite spr = effectItem.GetComponent<UISprite>();
						if (spr)
						{
							spr.enabled = true;
						}

						int itemsCount = advInventoryManager.LoadPlayerItemTotalCount(item);
						advInventoryItemPlace place = visualItem.InventoryItemPlace;
                        // For a part item with more than one part saved, the slot shows one part
                        // fewer until the effect ends. Otherwise the slot's visual is hidden until
                        // then.
                        if (item.TotalCount > 1 && itemsCount > 1)
						{
							if (place)
							{
								place.SetFoundedPartsCount(itemsCount - 1, item.TotalCount);
							}
						}
                        else
						{
							if (place)
							{
								place.SetFoundedPartsCountVisible(false);
							}
							visualItem.gameObject.SetActive(false);
						}
					}

					PRIRATIX.gzEffect.AnimationDelegate dlg = () =>
					{
						OnItemAddEffectEnd(visualItem, effectItem, effect);
					};
					// Queued so that OnDisable can still run the end handler and destroy the
					// effect. The first continuation takes them off the queue.
					mDestroyListCoroutine.Add(dlg);
					mDestroyListCoroutine.Add(effect);
					effect.WaitForAnimationContinues(() =>
                    {
                        RemoveFromListCoroutine(dlg);
                        RemoveFromListCoroutine(effect);
                    });
					effect.WaitForAnimationContinues(dlg);

				}
			}
			else
			{
				gzInputManager.LockChangeState = false;
			}
		}

		/// <summary>
		/// Removes one occurrence and reports whether it was queued.
		/// </summary>
		private bool RemoveFromListCoroutine(object obj)
		{
			if (obj == null)
				return false;

			if (mDestroyListCoroutine.Contains(obj))
			{
				mDestroyListCoroutine.Remove(obj);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shows the slot again with the full saved part count. It stops particle emission so live
		/// particles can fade, then destroys the clone a frame later and the effect after 10
		/// seconds. When inactive, coroutines cannot start, so it releases the lock and destroys
		/// directly.
		/// </summary>
		protected virtual void OnItemAddEffectEnd(advInventoryItemVisual visualItem, GameObject effectItem, gzEffect effect)
		{
			if (visualItem)
			{
				visualItem.gameObject.SetActive(true);
			}
			advInventoryItem item = visualItem.InventoryItem;
			if (item)
			{
				advInventoryItemPlace place = visualItem.InventoryItemPlace;
				if (place)
				{
					place.SetFoundedPartsCount(advInventoryManager.LoadPlayerItemTotalCount(item), item.TotalCount);
				}
			}
			
			if (isActiveAndEnabled)
			{
				if (effectItem)
				{
					mDestroyListCoroutine.Add(effectItem);
				}
				StartCoroutine(DelayedDestroyItem(effectItem));
			}
			else
			{
				gzInputManager.LockChangeState = false;
				if (effectItem)
				{
					Destroy(effectItem);
				}
			}
			
			if (effect)
			{
				ParticleSystem[] pars = effect.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem par in pars)
				{
					par.enableEmission = false;
				}
				
				if (isActiveAndEnabled)
				{
					if (effect)
					{
						mDestroyListCoroutine.Add(effect);
					}
					StartCoroutine(DelayedDestroyEffect(effect));
				}
				else if (effect)
				{
					Destroy(effect.gameObject);
				}
			}
		}

		/// <summary>
		/// Waits one frame, then releases the input lock and drops the clone.
		/// </summary>
		IEnumerator  DelayedDestroyItem(GameObject item)
		{
			yield return null;
			gzInputManager.LockChangeState = false;
			RemoveFromListCoroutine(item);
			if (item)
			{
				Destroy(item);
			}
		}

		IEnumerator  DelayedDestroyEffect(gzEffect effect)
		{
			yield return new WaitForSeconds(10.0f);
			RemoveFromListCoroutine(effect);
			if (effect)
			{
				Destroy(effect.gameObject);
			}
		}

		/// <summary>
		/// Drops the removal subscription, returns places to the container through DestroyItems,
		/// and removes the strip root.
		/// </summary>
		void OnDestroy()
		{
			if ((bool) Inventory)
			{
				Inventory.OnItemRemoved -= OnItemRemoved;
			}
			DestroyItems();
			if (ScrollObject.gameObject != null)
			{
				DestroyImmediate(ScrollObject.gameObject);
			}
		}
		
		/// <summary>
		/// Shows the item immediately, keeps the pane open for 5 seconds, and marks the panel as
		/// opened from code before showing it with the item's visual.
		/// </summary>
		void ShowItemAddingWithPanel(advInventoryItem item)
		{
			ShowItem(item, 2.0f, true, true);
			if (dockingPane == null)
			{
				dockingPane = gameObject.GetComponent<advDockingPane>();
			}
			if (dockingPane != null)
			{
				dockingPane.Open(5.0f);
			}
			
			bFromCode = true;
			advInventoryItemAddPanel.Show(ItemAddPanelName, GetVisualItem(item));

		}

		/// <summary>
		/// While the panel displays a single item, or an item with only one part saved, the slot's
		/// visual is hidden. A panel opened from here stands for 1 second, then plays the item
		/// moving out of it, closes, and releases the input lock. bFromCode is cleared in every
		/// case.
		/// </summary>
		void OnItemAddPanelShown(advInventoryItemAddPanel panel, GameObject item)
		{
			advInventoryItemVisual visualItem = advInventoryItemAddPanel.InventoryVisualItem;
			if (visualItem)
			{
				if (!visualItem.InventoryItem || (visualItem.InventoryItem.TotalCount == 1) || 
				    (advInventoryManager.LoadPlayerItemTotalCount(visualItem.InventoryItem) == 1))
				{
					visualItem.gameObject.SetActive(false);
				}
				if (bFromCode)
				{
					Camera cam = GestureManager.FindObjectRenderCamera(visualItem.gameObject);
					if (cam)
					{
						Vector3 worldPos = cam.WorldToScreenPoint(visualItem.transform.position);
						worldPos.z = 0.0f;
						panel.Stand(1.0f, () =>
                        {
						    panel.ShowItemMoveFromPanel(() =>
						    {
								panel.Close();
								gzInputManager.LockChangeState = false;
							});
						});
					}
				}
			}
			bFromCode = false;
		}

		/// <summary>
		/// Shows the slot visual again under the same condition under which OnItemAddPanelShown hid
		/// it.
		/// </summary>
		void OnItemAddPanelClose()
		{
			advInventoryItemVisual visualItem = advInventoryItemAddPanel.InventoryVisualItem;
			if (visualItem)
			{
				if (!visualItem.InventoryItem || (visualItem.InventoryItem.TotalCount == 1) || 
				    (advInventoryManager.LoadPlayerItemTotalCount(visualItem.InventoryItem) == 1))
				{
					visualItem.gameObject.SetActive(true);
				}
			}
		}
		
		/// <summary>
		/// Returns the live list, which is cleared and refilled on every rebuild.
		/// </summary>
		public List<advInventoryItemVisual> GetVisualItems()
		{
			return VisualItems;
		}

		/// <summary>
		/// First visual whose item matches by reference, or null.
		/// </summary>
		public advInventoryItemVisual GetVisualItem(advInventoryItem inventoryItem)
		{
			foreach (advInventoryItemVisual item in VisualItems)
			{
				if (item.InventoryItem == inventoryItem)
				{
					return item;
				}
			}
			return null;
		}
	}
}
