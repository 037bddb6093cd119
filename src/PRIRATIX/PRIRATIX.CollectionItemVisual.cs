/*
 * Shows the currently selected item of a collection: it instantiates the item's prefab under the
 * placeholder's ItemPlace and fills the caption and description texts.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class CollectionItemVisual : MonoBehaviour
	{
		public Collection collection;
		public CollectionItemPlace placeholder;

		private CollectionItem					Item;
		private Transform						CreatedItem;

		// Use this for initialization
		void Start()
		{
			// Each missing reference is logged and stops setup before OnItemShow is called.
			if (collection == null)
			{
				Debug.LogError("Collection == null");
				return;
			}

			if (placeholder == null)
			{
				Debug.LogError("placeholder == null");
				return;
			}

			Item = collection.GetSelectedItemInCollection();

			if (Item == null)
			{
				Debug.LogError("Selected item == null");
				return;
			}
			
			if (Item.ItemPrefab == null)
			{
					Debug.LogError("CollectionItemVisual: _item.ItemPrefab == null, item: "+Item.Name);
			}
			else
			{
				CreatedItem = Instantiate(Item.ItemPrefab) as Transform;
			}
			
			
			// Caption and description are filled only when a prefab instance was created;
			// OnItemShow still runs without one.
			if ((CreatedItem != null) && (placeholder != null))
			{
				if (placeholder.ItemPlace)
				{
					Vector3 keepScale = CreatedItem.transform.localScale;
					CreatedItem.SetParent(placeholder.ItemPlace.transform, false);
					CreatedItem.transform.localScale = keepScale;
				}
				
				if (placeholder.ItemCaption != null)
				{
					SetText(placeholder.ItemCaption, Item.CaptionID);
				}
				
				if (placeholder.ItemDescription != null)
				{
					SetText(placeholder.ItemDescription, Item.DescriptionID);
				}

			}
			
			OnItemShow(Item);
		}

		/// <summary>
		/// Override point for subclasses, called at the end of Start.
		/// </summary>
		protected virtual void OnItemShow( CollectionItem item )
		{
		}
		
		private void SetText(GameObject obj, string textID)
		{
			if (obj == null)
			{
				Debug.LogError("SetText:: obj == null");
				return;
			}
			
			I2.Loc.Localize localize = obj.GetComponent<I2.Loc.Localize>();
			// An I2 Localize component with a non-empty ID gets it as its term and is refreshed;
			// otherwise the ID itself is written straight into the UILabel.
			if (localize == null || textID == string.Empty)
			{
				UILabel label = obj.GetComponent<UILabel>();
				
				if (label == null)
				{
					Debug.LogError("SetText:: UILabel == null");
					return;
				}
				
				label.text = textID;
			}
			else
			{
				localize.SetTerm( textID );
				localize.OnLocalize(true);
			}
		}
	}
}
