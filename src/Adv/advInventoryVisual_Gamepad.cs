/*
 * Gamepad inventory that keeps one selected item by index, saved under its own location, and
 * scrolls the base strip with SelectNext or SelectPrev until that item's visual lies inside
 * ZoneSelectedItem. OnGamepadNext and OnGamepadPrev first open the docking pane on the same
 * object, wait out its open animation, then step the index, play a feedback effect and reselect.
 * The overrides of SelectNext and SelectPrev also shift the saved index, so scrolling and the
 * index move together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Adv
{
	public class advInventoryVisual_Gamepad : advInventoryVisual_Base 
	{
		/// <summary>
		/// Raised after each successful selection.
		/// </summary>
		public delegate void SelectHandler(advInventoryItemVisual visualItem);
		public static event SelectHandler OnItemSelected;


		public BoxCollider2D ZoneSelectedItem;

		[Tooltip("Префаб эффекта, который будет проигрываться при листания списка итемов.")]
		public PRIRATIX.gzEffect ItemListEffectPrefab;
		[Tooltip("Префаб эффекта, который будет проигрываться при невозможности листания списка итемов.")]
		public PRIRATIX.gzEffect ItemListMistakeEffectPrefab;

		public int SelectedItemIndex
		{ 
			get
			{
				
				if(PRIRATIX.Profile.IsLocalVarExist("SelectedItemIndex_Gamepad", GetSaveLocationName() ) ) 
					return PRIRATIX.Profile.LoadLocalVar<int>( "SelectedItemIndex_Gamepad", GetSaveLocationName());
				return 0;
			}

			set
			{
				PRIRATIX.Profile.SaveLocalVar<int>( "SelectedItemIndex_Gamepad", value, GetSaveLocationName());
			}
		}

		advInventoryItemVisual _selectedItem;
		public advInventoryItemVisual SelectedItem { get { return _selectedItem;}}


		protected override void InitializeItems()
		{
			// The base replays the saved shift through SelectNext, which also moves the saved index.
			int selectedItemIndex = SelectedItemIndex;
			base.InitializeItems();
			// With bButtonClick false, scrolling uses SelectNext and SelectPrev directly and no
			// item name is shown.
			SelectItem(selectedItemIndex, false);
		}




		/// <summary>
		/// An empty list returns without changes. Otherwise the index is clamped into range: with 4
		/// items, 5 becomes 3 and -1 becomes 0. The loop then steps the strip one place at a time,
		/// using the previous step when the visual's x is left of the zone and the next step when
		/// it is right of it.
		/// </summary>
		protected void SelectItem(int itemIndex, bool bButtonClick)
		{
			List<advInventoryItem> listAllPlayerItems = Inventory.GetAllPlayerItems();
			if( listAllPlayerItems.Count <= 0)
			{
				return;
			}

			if( itemIndex < 0)
				itemIndex = 0;
			else if( itemIndex >= listAllPlayerItems.Count)
				itemIndex = listAllPlayerItems.Count - 1;

			advInventoryItem item = listAllPlayerItems[itemIndex];
			advInventoryItemVisual itemVisual = GetVisualItem(item);
			if( itemVisual == null)
			{
				Debug.LogError("advInventoryVisual_Gamepad::SelectItem: itemVisual == null");
				return;
			}
			if( ZoneSelectedItem == null)
			{
				Debug.LogError("advInventoryVisual_Gamepad::SelectItem: ZoneSelectedItem == null");
				return;
			}

			int nLoopSafe = 0;

			Transform tr = itemVisual.transform;
			float min = ZoneSelectedItem.bounds.min.x;
			float max = ZoneSelectedItem.bounds.max.x;

			while(true)
			{
				bool isLeft = tr.position.x < min;
				bool isRight = tr.position.x > max;
				if( isLeft)
				{

					if( bButtonClick)
						OnPrevButton();
					else SelectPrev();
				}
				else if( isRight)
				{
					if( bButtonClick)
						OnNextButton();
					else SelectNext();
				}
				else
				{
					break;
				}

				// Stops after about a thousand steps if the item never lands inside the zone.
				if( (nLoopSafe++) > 1000)
					break;
			}


			// Overwrites any index changes made by SelectNext and SelectPrev during the loop.
			SelectedItemIndex = itemIndex;
			_selectedItem = itemVisual;

			if( bButtonClick && _selectedItem && _selectedItem.InventoryItemPlace)
			{
				_selectedItem.InventoryItemPlace.ShowItemName(2f);
			}

			if( OnItemSelected != null)
			{
				OnItemSelected(itemVisual);
			}
		}


		/// <summary>
		/// Computed from the saved index rather than the cached _selectedItem; returns null when
		/// the index is out of range.
		/// </summary>
		public advInventoryItemVisual GetSelectedItem()
		{
			advInventoryItemVisual itemSelected = null;
			if( SelectedItemIndex >= 0)
			{
				List<advInventoryItem> listAllPlayerItems = Inventory.GetAllPlayerItems();

				if( SelectedItemIndex < listAllPlayerItems.Count)
				{
					advInventoryItem item = listAllPlayerItems[ SelectedItemIndex];
					itemSelected = GetVisualItem(item);
				}
			}

			return itemSelected;
		}




		/// <summary>
		/// At index 0 the mistake effect plays, the saved index drops to -1, and SelectItem clamps
		/// and saves it back as 0; with an empty list SelectItem returns early and -1 remains.
		/// </summary>
		IEnumerator DelayedScrollPrev(float delay_in_sec)
		{

			yield return new WaitForSeconds(delay_in_sec);

			if( SelectedItemIndex <= 0)
			{
				PlayEffect( ItemListMistakeEffectPrefab);
			}
			else
			{
				PlayEffect( ItemListEffectPrefab);
			}
			SelectedItemIndex = SelectedItemIndex - 1;
			SelectItem( SelectedItemIndex, true);
		}


		/// <summary>
		/// Ignored while the strip is scrolling. Open(5) returns the open animation length, or 0 if
		/// the pane is already open; the scroll waits that long, and the same value becomes the
		/// button's WaitTime.
		/// </summary>
		public float OnGamepadPrev()
		{
			float delayTime = 0;
			if(!IsScrollMoving)
			{
				float timeToStand = 0;
				advDockingPane docPane = gameObject.GetComponent<advDockingPane>();
				if( docPane != null)
				{
					timeToStand = docPane.Open(5);
				}
				if( _selectedItem && _selectedItem.InventoryItemPlace)
				{
					_selectedItem.InventoryItemPlace.HideItemName();
				}

				StartCoroutine(DelayedScrollPrev(timeToStand));
				delayTime = timeToStand;
			}
			return delayTime;
		}



		/// <summary>
		/// At the last index the mistake effect plays and the index goes one past the end, which
		/// SelectItem clamps back to count - 1.
		/// </summary>
		IEnumerator DelayedScrollNext(float delay_in_sec)
		{

			yield return new WaitForSeconds(delay_in_sec);


			List<advInventoryItem> PlayerItems = Inventory.GetAllPlayerItems();
			if( SelectedItemIndex >= (PlayerItems.Count - 1))
			{
				PlayEffect( ItemListMistakeEffectPrefab);
			}
			else
			{
				PlayEffect( ItemListEffectPrefab);
			}
			SelectedItemIndex = SelectedItemIndex + 1;
			SelectItem( SelectedItemIndex, true);
		}


		public float OnGamepadNext()
		{
			float delayTime = 0;
			if(!IsScrollMoving)
			{
				float timeToStand = 0;
				advDockingPane docPane = gameObject.GetComponent<advDockingPane>();
				if( docPane != null)
				{
					timeToStand = docPane.Open(5);
				}
				if( _selectedItem && _selectedItem.InventoryItemPlace)
				{
					_selectedItem.InventoryItemPlace.HideItemName();
				}

				StartCoroutine(DelayedScrollNext(timeToStand));
				delayTime = timeToStand;
			}
			return delayTime;
		}


		/// <summary>
		/// The effect is created under this transform and destroyed after one second.
		/// </summary>
		void PlayEffect(PRIRATIX.gzEffect effectPrefab)
		{
			if( effectPrefab != null)
			{
				PRIRATIX.gzEffect effect = PRIRATIX.gzEffect.InstantiateEffect(effectPrefab, transform, true, true);
				if( effect)
				{
					GameObject.DestroyObject( effect.gameObject, 1);
				}
			}
		}


		/// <summary>
		/// Keeps the saved index in step with each scroll of the base strip.
		/// </summary>
		protected override void SelectPrev()
		{
			base.SelectPrev();
			SelectedItemIndex = SelectedItemIndex - 1;
		}


		protected override void SelectNext()
		{
			base.SelectNext();
			SelectedItemIndex = SelectedItemIndex + 1;
		}

		/// <summary>
		/// After an added item's effect ends, its name is shown for one second.
		/// </summary>
		protected override void OnItemAddEffectEnd (advInventoryItemVisual visualItem, GameObject effectItem, PRIRATIX.gzEffect effect)
		{
			base.OnItemAddEffectEnd (visualItem, effectItem, effect);

			if( visualItem && visualItem.InventoryItemPlace)
			{
				visualItem.InventoryItemPlace.ShowItemName(1f);
			}
		}




		protected override string GetSaveLocationName()
		{
			return "Inventory_gamepad";
		}
	}
}
