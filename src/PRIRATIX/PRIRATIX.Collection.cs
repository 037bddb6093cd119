/*
 * Asset describing a named set of collectible items, some of which are groups holding further
 * items. Per-player progress is kept in Profile local variables keyed by the collection's name, so
 * renaming it moves all of these keys. SetItemCollected is the main entry: it stores the item's
 * flag, bumps the use order, records the newest item, may open a notification panel and raises the
 * collected events. The selected item is saved by name so a detail panel can read it back through
 * GetSelectedItemInCollection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace PRIRATIX
{
	[Serializable]
	public class Collection : ScriptableObject
	{
		[SerializeField]
		string _name = "New collection";
		[SerializeField]
		protected List<CollectionItem> Items = new List<CollectionItem>();
		[SerializeField]
		protected string _notificationSceneName = string.Empty;
		[SerializeField]
		protected bool _notificationEnabled = false;

		public delegate void NewItem2Handler(CollectionItem item);
		public delegate void NewItemHandler(Collection collection, CollectionItem item);
		public delegate void ItemCollectHandler(Collection collection, CollectionItem item);
		public delegate void ItemCollect2Handler(CollectionItem item);
		
		public static event NewItemHandler OnNewItemInCollectionBroadcast;
		public event NewItem2Handler OnNewItemInCollection;
		public static event ItemCollectHandler OnItemCollectedBroadcast;
		public event ItemCollect2Handler OnItemCollected;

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

		public bool NotificationEnabledSerialized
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
		/// A player-set value saved in Profile overrides the serialized default; until the player
		/// sets one, _notificationEnabled is returned.
		/// </summary>
		public bool IsNotificationEnabled
		{
			set
			{
				const string NOTIFICATION_ENABLED_VAR = "_NotificationEnabledByPlayer_";

				Profile.SaveLocalVar(NOTIFICATION_ENABLED_VAR, value, _name);
			}
			get
			{
				const string NOTIFICATION_ENABLED_VAR = "_NotificationEnabledByPlayer_";

				bool res = _notificationEnabled;

				if (Profile.IsLocalVarExist(NOTIFICATION_ENABLED_VAR, _name))
				{
					res = Profile.LoadLocalVar<bool>(NOTIFICATION_ENABLED_VAR, _name);
				}

				return res;
			}
		}

		public string NotificationSceneName
		{
			set
			{
				if (_notificationSceneName != value)
				{
					_notificationSceneName = value;
				}
			}
			get
			{
				return _notificationSceneName;
			}
		}
		
		#endregion

		/// <summary>
		/// Looks at top-level items and the direct members of groups, no deeper; returns null when
		/// nothing matches.
		/// </summary>
		public CollectionItem GetItem(string itemName)
		{
			CollectionItem retValue = null;
			
			foreach (CollectionItem item in Items)
			{
				if (item.Name == itemName)
				{
					retValue = item;
					break;
				}
				else if (item.IsGroup)
				{
					foreach (CollectionItem item2 in item.ItemsInGroup)
					{
						if (item2.Name == itemName)
						{
							retValue = item2;
							break;
						}
					}
				}
			}
			return retValue;
		}

		/// <summary>
		/// Returns the group whose members include this exact instance, or null for a top-level or
		/// unknown item.
		/// </summary>
		public CollectionItem GetItemGroup(CollectionItem item)
		{
			CollectionItem retValue = null;
			
			foreach (CollectionItem item2 in Items)
			{
				if (item2.IsGroup)
				{
					foreach (CollectionItem item3 in item2.ItemsInGroup)
					{
						if (item3 == item)
						{
							retValue = item2;
							break;
						}
					}
				}
			}
			return retValue;
		}

		/// <summary>
		/// Returns the serialized list itself, so changes made by the caller alter the asset's
		/// contents.
		/// </summary>
		public List<CollectionItem> GetAllItems()
		{
			return Items;
		}

		/// <summary>
		/// Only top-level items get the back-reference, which CollectionItem.Collected uses to pick
		/// its storage key.
		/// </summary>
		public void CheckCollectioninItems()
		{
			foreach (CollectionItem item in Items)
			{
				item.Collection = this;
			}
		}

		public void SetCollectionUsed()
		{
			UpdateUseOrder();
		}

		#region For sort in list

		const string COLLECTION_USE_ORDER_VAR = "_Collection_Use_Order_";
		const string COLLECTIONS_USE_ORDER_COUNTER_VAR = "_Collection_Use_Order_Counter_";

		/// <summary>
		/// All collections share one global counter, and each call stamps this collection with the
		/// next value. Example: a global counter of 3 gives this collection 4 and saves 4 as the
		/// new global value. GetUseOrder returns 0 for a collection never used, so higher values
		/// mean more recent use.
		/// </summary>
		public void UpdateUseOrder()
		{
			int counter = 0;

			if (Profile.IsGlobalVarExist(COLLECTIONS_USE_ORDER_COUNTER_VAR))
			{
				counter = Profile.LoadGlobalVar<int>(COLLECTIONS_USE_ORDER_COUNTER_VAR);
			}

			counter ++;

			Profile.SaveLocalVar(COLLECTION_USE_ORDER_VAR, counter, _name);
			Profile.SaveGlobalVar(COLLECTIONS_USE_ORDER_COUNTER_VAR, counter);
		}

		public int GetUseOrder()
		{
			int counter = 0;
			if (Profile.IsLocalVarExist(COLLECTION_USE_ORDER_VAR, _name))
			{
				counter = Profile.LoadLocalVar<int>(COLLECTION_USE_ORDER_VAR, _name);
			}

			return counter;
		}

		#endregion

		const string COLLECTION_NEW_ITEM_VAR = "_New_Collected_Item_";

		/// <summary>
		/// Passing null clears the stored name; both events are raised in either case, with the
		/// null passed through.
		/// </summary>
		public void SetNewItemInCollection(CollectionItem item)
		{
			if (item == null)
			{
				Profile.DeleteLocalVar(COLLECTION_NEW_ITEM_VAR, _name);
			}
			else
			{
				Profile.SaveLocalVar(COLLECTION_NEW_ITEM_VAR, item.Name, _name);
			}

			if (OnNewItemInCollectionBroadcast != null)
			{
				OnNewItemInCollectionBroadcast(this, item);
			}

			if (OnNewItemInCollection != null)
			{
				OnNewItemInCollection(item);
			}
		}

		public CollectionItem GetNewItemInCollection()
		{
			CollectionItem item = null;
			if( Profile.IsLocalVarExist(COLLECTION_NEW_ITEM_VAR, _name) )
			{
				item = GetItem( Profile.LoadLocalVar<string>(COLLECTION_NEW_ITEM_VAR, _name) );
			}
			
			return item;
		}

		const string COLLECTION_SELECTED_ITEM_VAR = "_Selected_Item_";
		
		public void SetSelectedItemInCollection(CollectionItem item)
		{
			if (item == null)
			{
				Profile.DeleteLocalVar(COLLECTION_SELECTED_ITEM_VAR, _name);
			}
			else
			{
				Profile.SaveLocalVar(COLLECTION_SELECTED_ITEM_VAR, item.Name, _name);
			}
		}

		public CollectionItem GetSelectedItemInCollection()
		{
			CollectionItem item = null;
			if( Profile.IsLocalVarExist(COLLECTION_SELECTED_ITEM_VAR, _name) )
			{
				item = GetItem( Profile.LoadLocalVar<string>(COLLECTION_SELECTED_ITEM_VAR, _name) );
			}
			
			return item;
		}

		/// <summary>
		/// Nothing happens for a null item or when the flag already has the requested value.
		/// Clearing the flag only stores it. Setting it also marks the use order, records the new
		/// item and raises the events. A notification is shown unless it is suppressed by the
		/// caller, turned off for the collection or the item, or the game is in test mode.
		/// </summary>
		public virtual void SetItemCollected(CollectionItem item, bool IsCollected, bool dontShowNotification = false )
		{
            if (item && IsCollected != item.Collected)
			{
				item.Collected = IsCollected;

				if (IsCollected)
				{
					SetCollectionUsed();
					SetNewItemInCollection(item);

					if (!dontShowNotification && IsNotificationEnabled && item.NotificationEnabled
                        && !GameManager.Instance.IsTestMode)
					{
						ShowNotification(item);
					}

					if (OnItemCollectedBroadcast != null)
					{
						OnItemCollectedBroadcast(this, item);
					}

					if (OnItemCollected != null)
					{
						OnItemCollected(item);
					}
				}
			}
		}

		/// <summary>
		/// The item is saved as selected first so the panel can read it when it loads. A
		/// "[CurrentChapter]" token in the scene name is replaced by the current chapter's name,
		/// and an already loaded panel is not loaded again.
		/// </summary>
		public virtual void ShowNotification(CollectionItem item)
		{
			if (item)
			{
				SetSelectedItemInCollection(item);
				
				string s = NotificationSceneName;
				if (s.Contains("[CurrentChapter]"))
				{
					string chapterName = GameManager.Instance.GetCurrentChapterName();
					s = s.Replace("[CurrentChapter]", chapterName);
				}

				if (!SceneManager.IsSceneLoaded(s))
				{
					SceneManager.Instance.LoadPanel(s);
				}
			}
		}

		public void SetItemCollected(string itemName, bool IsCollected, bool dontShowNotification = false)
		{
			SetItemCollected(GetItem(itemName), IsCollected, dontShowNotification);
		}
		
		/// <summary>
		/// A null item counts as not collected.
		/// </summary>
		public bool IsItemCollected( CollectionItem item )
		{
			return item && item.Collected;
		}

		public bool IsItemCollected(string itemName)
		{
			return IsItemCollected(GetItem(itemName));
		}

		/// <summary>
		/// Only top-level items are checked, not group members.
		/// </summary>
		public List<CollectionItem> GetAllCollectedItems()
		{
			List<CollectionItem> retValue = new List<CollectionItem>();
			foreach (CollectionItem item in Items)
			{
				if (item.Collected)
				{
					retValue.Add(item);
				}
			}
			
			return retValue;
		}
	}
}
