/*
 * Asset for one collectible entry: its prefab, text keys, owning collection, notification flag
 * and, when it is a group, a list of member items. Its collected state lives in Profile rather
 * than in the asset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace PRIRATIX
{
	[Serializable]
	public class CollectionItem : ScriptableObject
	{
		[SerializeField]
		protected string                 _name = "NewItem";
		[SerializeField]
		protected Transform              _itemPrefab;
		[SerializeField]
		protected string                 _captionID;
		[SerializeField]
		protected string                 _descriptionID;
		[HideInInspector] [SerializeField]
		protected Collection             _collection;
		[SerializeField]
		protected bool                   _bGroup;
		[SerializeField]
		protected List<CollectionItem>   _itemsInGroup;
		[SerializeField]
		protected bool _notificationEnabled = true;

		#region Properties

		public string Name
		{
			set
			{
				if (_name != value)
				{
					_name = value;
				}
			}
			get
			{
				return _name;
			}
		}

		public Transform ItemPrefab
		{
			set
			{
				if (_itemPrefab != value)
				{
					_itemPrefab = value;
				}
			}
			get
			{
				return _itemPrefab;
			}
		}

		public string CaptionID
		{
			set
			{
				if (_captionID != value)
				{
					_captionID = value;
				}
			}
			get
			{
				return _captionID;
			}
		}

		public string DescriptionID
		{
			set
			{
				if (_descriptionID != value)
				{
					_descriptionID = value;
				}
			}
			get
			{
				return _descriptionID;
			}
		}

		public Collection Collection
		{
			set
			{
				if (_collection != value)
				{
					_collection = value;
				}
			}
			get
			{
				return _collection;
			}
		}

		public bool NotificationEnabled
		{
			set
			{
				if (_notificationEnabled != value)
				{
					_notificationEnabled = value;
				}
			}
			get
			{
				return _notificationEnabled;
			}
		}

		/// <summary>
		/// Changing the group flag discards the current member list; turning it on starts an empty
		/// list, and turning it off leaves none.
		/// </summary>
		public bool IsGroup
		{
			set
			{
				if (_bGroup != value)
				{
					_bGroup = value;

					// ЗАЧИСТКА
					if (_itemsInGroup != null)
					{
						_itemsInGroup.Clear();
						_itemsInGroup = null;
					}

					if (_bGroup)
					{
						_itemsInGroup = new List<CollectionItem>();
					}
				}
			}
			get
			{
				return _bGroup;
			}
		}

		/// <summary>
		/// When there is no member list, a fresh empty list is returned each time, so items added
		/// to it are not kept.
		/// </summary>
		public List<CollectionItem> ItemsInGroup
		{
			get
			{
				return ((_itemsInGroup != null) ? (_itemsInGroup) : (new List<CollectionItem>()));
			}
		}

		/// <summary>
		/// The flag is stored as the item name plus "_collected" under the owning collection's
		/// name, or under "Collection_" when no collection is set. Example: item "Shell" in
		/// collection "Sea" uses "Shell_collected" under "Sea". The collection reference must be
		/// set before reading or writing, or a different key is used.
		/// </summary>
		public bool Collected
		{
			set
			{
                string _varName = _name + "_collected";
                string _varSubName = (_collection != null) ? (_collection.Name) : ("Collection_");
                Profile.SaveLocalVar(_varName, value, _varSubName);
			}
			get
			{
                string _varName = _name + "_collected";
                string _varSubName = (_collection != null) ? (_collection.Name) : ("Collection_");
                return Profile.LoadLocalVar<bool>(_varName, _varSubName);
			}
		}
		
		#endregion
	}
}
