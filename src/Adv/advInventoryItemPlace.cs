/*
 * Manages one inventory slot and shows the item's localized name and its found-parts count.
 * Assigning InventoryItemVisual reads the item's total and the player's saved count to update the
 * label. Start then hooks the slot's hover event and the item's drag start and end, and OnDestroy
 * unhooks them. Hovering shows or hides the name, while a click-click drag shows the name raised
 * for a set time and hides it when the drag ends. The drag handlers attach only if
 * InventoryItemVisual is set before Start.
 */
using System.Collections;
using PRIRATIX;
using UnityEngine;
using DG.Tweening;

namespace Adv
{
	// размещает один item в инвентаре - тоесть контейнер для item-а
	[RequireComponent(typeof(ClickableObject))]
	public class advInventoryItemPlace : MonoBehaviour
	{
		[Tooltip("Объект, на котором выводится имя итема.")]
		public GameObject DisplayName;
		[Tooltip("Объект, на котором к-во уже найденных частей итема (только для итемов, которые находятся по частям).")]
		public GameObject FoundedPartsCount;

		private advInventoryItemVisual _inventoryItemVisual;
		private ClickableObject clickItem;
		private bool mIsDrag = false;

		#region Getters & Setters
		public ClickableObject GetClickItem()
		{
			if (clickItem == null)
				clickItem = GetComponent<ClickableObject>();
			return clickItem;
		}

		public advInventoryItemVisual InventoryItemVisual
		{
			get {return _inventoryItemVisual;	}
			set
			{
				_inventoryItemVisual = value;
				// The value must not be null, and the label is updated only when the visual
				// already carries its item.
				if (_inventoryItemVisual.InventoryItem)
				{
					int itemMaxCount = _inventoryItemVisual.InventoryItem.TotalCount;
					int foundedCount = advInventoryManager.LoadPlayerItemTotalCount(_inventoryItemVisual.InventoryItem);
					SetFoundedPartsCount(foundedCount, itemMaxCount);
				}
			}
		}
		#endregion
		
	

		#region MonoBehavior Functions
		void Awake()
		{
			clickItem = GetComponent<ClickableObject>();
		}

		void Start()
		{
			if (DisplayName)
				DisplayName.SetActive(false);

			if (GetClickItem())
			{
				clickItem.OnZoneOver += OnMouseOver;
				if (InventoryItemVisual)
				{
					DragableObject d = InventoryItemVisual.GetDrag();
					if (d)
					{
						d.OnDragStart += OnDragStart;
						d.OnDragEnd += OnDragEnd;
					}
				}
			}
		}

		void OnDisable()
		{
			HideItemName();
		}

		void OnDestroy()
		{
			if (GetClickItem())
			{
				clickItem.OnZoneOver -= OnMouseOver;

				if (InventoryItemVisual)
				{
					DragableObject d = InventoryItemVisual.GetDrag();
					if (d)
					{
						d.OnDragStart -= OnDragStart;
						d.OnDragEnd -= OnDragEnd;
					}
				}
			}
		}
		#endregion
		
		#region Handlers
		private void OnDragStart(DragableObject obj)
		{
			// Only a click-click drag counts; other drags leave mIsDrag false, so hover keeps
			// control of the name.
			if (obj.IsClickClick)
			{
				mIsDrag = true;
		
				if (DisplayName)
				{
					ShowItemName(2.5f);
					// The name rises 50 local units over 0.5 s; OnDragEnd kills the tween while
					// completing it, reaching +50, then subtracts 50, which puts the name back
					// where it started.
					DisplayName.transform.DOLocalMoveY(DisplayName.transform.localPosition.y + 50, 0.5f);
				}
			}
		}
		
		private void OnDragEnd(DragableObject obj)
		{
			if (mIsDrag)
			{
				mIsDrag = false;
			
				if (DisplayName)
				{
					DisplayName.transform.DOKill(true);
					DisplayName.transform.localPosition = new Vector3(DisplayName.transform.localPosition.x, DisplayName.transform.localPosition.y - 50, DisplayName.transform.localPosition.z);
				}

				HideItemName();
			}
		}
		
		public bool OnMouseOver(GestureObjectBase obj, bool bOver)
		{
			// While a drag is running, hover changes are ignored so they cannot cut the timed name
			// display short.
			if (mIsDrag)
				return true;
			
			if (bOver)
			{
				ShowItemName();
			}
			else
			{
				HideItemName();
			}
				
			return true;
		}
		#endregion



		//-----------------------------------------

		public void SetFoundedPartsCount(int foundedCount, int maxCount)
		{
			if (FoundedPartsCount)
			{
				// For example, a total of 3 with 1 found shows "1/3", while a total of 1, or 3 of
				// 3 found, hides the label.
				bool show = maxCount > 1 && foundedCount < maxCount;
				SetFoundedPartsCountVisible(show);
				if (show)
				{
					UILabel labelFoundedPartsCount = FoundedPartsCount.GetComponent<UILabel>();
					if (labelFoundedPartsCount == null)
					{
						Debug.LogError("advInventoryItemPlace: <UILabel> component not found in " + FoundedPartsCount.name);
						return;
					}
					labelFoundedPartsCount.text = foundedCount + "/" + maxCount;
				}
			}
		}

		public void SetFoundedPartsCountVisible(bool bVisible)
		{
			if (FoundedPartsCount)
			{
				FoundedPartsCount.SetActive(bVisible);
			}
		}
		
		private void ShowItemName()
		{
			if (DisplayName && _inventoryItemVisual && _inventoryItemVisual.InventoryItem)
			{
				DisplayName.SetActive(true);
				
				I2.Loc.Localize localLabel = DisplayName.GetComponent<I2.Loc.Localize>();
				if (localLabel == null)
				{
					Debug.LogError("advInventoryItemPlace: <I2.Loc.Localize> component not found in " + DisplayName.name);
					return;
				}
				
				localLabel.SetTerm(_inventoryItemVisual.InventoryItem.DisplayNameID);
				localLabel.OnLocalize(true);
			}
		}
		
		#region  Show & Hide coroutine
		private Coroutine _showItemNameCoroutine;
		private IEnumerator ShowItemNameCoroutine(float showTimeInSec)
		{
			yield return new WaitForSeconds(0.1f);
			
			ShowItemName();
			
			yield return new WaitForSeconds(showTimeInSec);
			
			HideItemName();
		}
		
		/// <summary>
		/// The coroutine starts only when the component is active and enabled; the name then
		/// appears after 0.1 s and hides after showTimeInSec more.
		/// </summary>
		public void ShowItemName(float showTimeInSec)
		{
			if (isActiveAndEnabled)
			{
				_showItemNameCoroutine = StartCoroutine(ShowItemNameCoroutine(showTimeInSec));
			}
		}
		
		public void HideItemName()
		{
			// A pending timed show is stopped so that it cannot reopen the name after this hide.
			if (_showItemNameCoroutine != null)
				StopCoroutine(_showItemNameCoroutine);
			
			if (DisplayName)
				DisplayName.SetActive(false);
		}
		#endregion  Show & Hide coroutine
	}
}
