/*
 * Per-slot display settings for a collection item: target objects for the model, caption and
 * description, display options, and the item currently shown, which other code assigns through
 * CurrentItem and CurrentCollectionItem.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class CollectionItemPlace : MonoBehaviour
	{
		#region Properties

		public GameObject ItemPlace;
		public GameObject ItemCaption;
		public GameObject ItemDescription;

		public CollectionItem CustomItem = null;
		public bool DontInstantiateFromPrefab = false;
		public bool DeactivateNotCollectedItem = false;
		public bool DisableButtonsNotCollectedItem = true;
		public bool ChangeColorNotCollectedItem = true;
		public Color CollectedItemColor = new Color(1, 1, 1, 1);
		/// <summary>
		/// Defaults: collected items are fully opaque white, uncollected ones the same white at
		/// half alpha.
		/// </summary>
		public Color NotCollectedItemColor = new Color(1, 1, 1, 0.5f);

		private GameObject _currentItem;

		public GameObject CurrentItem
		{
			set
			{
				_currentItem = value;
			}
			get
			{
				return _currentItem;
			}
		}

		private CollectionItem _currentCollectionItem;

		public CollectionItem CurrentCollectionItem
		{
			set
			{
				_currentCollectionItem = value;
			}
			get
			{
				return _currentCollectionItem;
			}
		}

		#endregion

		void Awake()
		{
			// Without an assigned ItemPlace, the slot's own object receives the model.
			if (ItemPlace == null)
			{
				ItemPlace = gameObject;
			}
		}
	}
}
