/*
 * Ties an inventory item to its on-screen object, caches its sprite and drag components, and
 * forwards hover events from the drag component to the slot that holds it.
 */
using UnityEngine;
using PRIRATIX;

namespace Adv
{
	public class advInventoryItemVisual : MonoBehaviour
	{
		private advInventoryItem _inventoryItem;
		public advInventoryItem InventoryItem {
			get {
				return _inventoryItem;
			}
			set {
				_inventoryItem = value;
			}
		}
		
		private advInventoryItemPlace _inventoryItemPlace;
		public advInventoryItemPlace InventoryItemPlace
		{
			get {
				return _inventoryItemPlace;
			}
			set {
				_inventoryItemPlace = value;
			}
		}


		//---------------------------------------------------

		private UISprite itemSprite;
		public UISprite GetSprite()
		{
			if (itemSprite == null)
				itemSprite = GetComponent<UISprite>();
			return itemSprite;
		}
		
		//---------------------------------------------------
		private DragableObject dragItem;
		/// <summary>
		/// When the cached reference is empty it falls back to a lookup, so it works before Awake
		/// has filled it.
		/// </summary>
		public DragableObject GetDrag()
		{
			if (dragItem == null)
				dragItem = GetComponent<DragableObject>();
			return dragItem;
		}

		#region MonoBehavior Functions
		void Awake()
		{
			itemSprite = GetComponent<UISprite>();
			dragItem = GetComponent<DragableObject>();
		}
		
		void Start()
		{
			if (GetDrag())
				dragItem.OnZoneOver += OnMouseOver;
		}
		
		void OnDestroy()
		{
			if (GetDrag())
				dragItem.OnZoneOver -= OnMouseOver;
		}
		#endregion
		
		#region Functions
		private bool OnMouseOver(GestureObjectBase obj, bool bOver)
		{
			// Without a slot the hover goes nowhere, and the handler returns true either way.
			if (_inventoryItemPlace)
			{
				_inventoryItemPlace.OnMouseOver(obj, bOver);
			}
			
			return true;
		}
		#endregion
	}
}
