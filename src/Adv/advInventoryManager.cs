/*
 * Keeps the player's inventory in profile local variables and mirrors it in per-asset item lists.
 * An item counts as owned when a variable exists under ProfileLocation named by its SaveName, or
 * by its Name when SaveName is empty; "_TotalCount" and "_AddingOrder" variables sit beside it.
 * The static AddPlayerItem and RemovePlayerItem write the profile and raise static events. Every
 * constructed manager handles these events to update its cached PlayerItems and raise its own
 * instance events. Executed actions add and remove items through the manager that GetInstance
 * returns.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Adv
{
	[System.Serializable]
	public class advInventoryManager : ScriptableObject
	{
		/// <summary>
		/// Category passed to every profile read and write in this class.
		/// </summary>
		[System.NonSerialized] private const string ProfileLocation = "_advInventory_";
		[SerializeField] public int showPosition;
		[SerializeField] private List<advInventoryItem> SerializedItems = new List<advInventoryItem>();
		[SerializeField] private List<advInventoryManager> AdditionalInventories = new List<advInventoryManager>();
		/// <summary>
		/// Cached owned items, filled lazily from the profile and kept in adding order.
		/// </summary>
		[System.NonSerialized] private List<advInventoryItem> PlayerItems = new List<advInventoryItem>();
		/// <summary>
		/// False until the first LoadPlayerItems; the cache is loaded on first use and reloaded on
		/// each profile change.
		/// </summary>
		[System.NonSerialized] private bool bLoaded = false;

		private static advInventoryManager _instance = null;
		/// <summary>
		/// Reads the manager from the AdvGame references on every call and logs an error when none
		/// is set.
		/// </summary>
		public static advInventoryManager GetInstance()
		{
			_instance = AdvGame.GetReferences().advInventoryManager;
			if (_instance == null)
			{
				Debug.LogError("Не задан advInventory Manager", AdvGame.GetReferences());
			}
			return _instance;
		}

		/// <summary>
		/// Subscriptions are made for each constructed instance; OnActionExecute filters out
		/// non-current instances itself.
		/// </summary>
		private advInventoryManager()
		{
			PRIRATIX.Profile.OnProfileSelected += OnProfileCnanged;
			PRIRATIX.Profile.OnProfileReseted += OnProfileCnanged;
			PRIRATIX.Profile.OnProfileTempModeSwitch += OnProfileCnanged;

			advActionsManager.OnActionExecute += OnActionExecute;

			_OnItemAdded += ItemAdded;
			_OnItemRemoved += ItemRemoved;
		}

		private void OnActionExecute(advAction action)
		{
			// Only the referenced manager handles actions, so an executed action changes the
			// inventory once even when several managers exist.
			if(this != GetInstance()) return;
            // UsedItem takes precedence over UseItem; the item is removed only when
            // advActionsManager reports it is no longer needed.
            advInventoryItem usedItem = action.UsedItem != null ? action.UsedItem : action.UseItem;
			if (usedItem != null && advActionsManager.GetInstance().IsItemNeeded(usedItem) == false)
			{
				RemovePlayerItem(usedItem);
			}
			if (action.RecieveItem != null)
			{
				AddPlayerItem(action.RecieveItem);
			}
		}

		/// <summary>
		/// Searches this asset first, then each additional inventory one level deep; the first Name
		/// match wins, and null is returned when none matches.
		/// </summary>
		public advInventoryItem GetItem(string Name, bool alsoInAdditionalInventories = false)
		{
			foreach(var i in SerializedItems)
			{
				if(i.Name == Name)
					return i;
			}
			if(alsoInAdditionalInventories)
			{
				foreach(var inventory in AdditionalInventories)
				{
					foreach(var i in inventory.SerializedItems)
					{
						if(i.Name == Name)
							return i;
					}
				}
			}
			return null;
		}

		public List<advInventoryItem> GetAllItems(bool alsoInAdditionalInventories = false)
		{
			// Without additional inventories the serialized list itself is returned, so callers
			// can see and change it; with them a new list is built, recursing into nested
			// additional inventories.
			if(!alsoInAdditionalInventories)
				return SerializedItems;
			List<advInventoryItem> allItems = new List<advInventoryItem>();
				allItems.AddRange(SerializedItems);
			foreach(var inventory in AdditionalInventories)
			{
				allItems.AddRange(inventory.GetAllItems(alsoInAdditionalInventories));	
			}
			return allItems;
		}

		private void LoadPlayerItems()
		{
			PlayerItems.Clear();
			foreach(var item in SerializedItems)
			{
				// Fully owned items and partly collected multi-part items are both included; an
				// item with no saved order gets 0 and sorts before ordered ones.
				if(LoadPlayerHaveItem(item) || item.TotalCount > 1 && LoadPlayerItemTotalCount(item) > 0)
				{
					PlayerItems.Add(item);
					item.AddingOrder = LoadItemAddingOrder(item);
				}
			}
			SortItemsByAddingOrder();
			bLoaded = true;
		}

		private void OnProfileCnanged(string profileName)
		{
			LoadPlayerItems();
		}

		public delegate void ItemAddedHandler(advInventoryItem item);
		public static event ItemAddedHandler _OnItemAdded;
		public event ItemAddedHandler OnItemAdded;
		/// <summary>
		/// Returns false for a null item or one whose presence flag already exists. A single item
		/// sets the flag at once. A multi-part item increments its saved count and sets the flag
		/// when the count reaches TotalCount: with TotalCount 3, the third call saves count 3 and
		/// the flag, and a fourth call returns false.
		/// </summary>
		public static bool AddPlayerItem(advInventoryItem item)
		{
			bool bAdded = false;
			if(item && !LoadPlayerHaveItem(item))
			{
				bAdded = true;
				if(item.TotalCount <= 1)
				{
					SavePlayerHaveItem(item, true);
				}
				else
				{
					int count = LoadPlayerItemTotalCount(item) + 1;
					SavePlayerItemTotalCount(item, count);
					if(count >= item.TotalCount)
						SavePlayerHaveItem(item, true);
				}
				// The event fires on every successful call, partial counts included.
				if(_OnItemAdded != null)
					_OnItemAdded(item);
			}
			return bAdded;
		}
		private void ItemAdded(advInventoryItem item)
		{
			// Items from other assets are ignored by this manager.
			if(SerializedItems.Contains(item))
			{
				if(!bLoaded)
					LoadPlayerItems();
				if(!PlayerItems.Contains(item))
				{
					PlayerItems.Add(item);
					// The order is the list size after adding, so the fourth cached item gets 4
					// and sorts after the earlier ones.
					item.AddingOrder = PlayerItems.Count;
					SaveItemAddingOrder(item, item.AddingOrder);
				}
				if(OnItemAdded != null)
					OnItemAdded(item);
			}
		} 

		public delegate void ItemRemoveHandler(advInventoryItem item);
		public static event ItemRemoveHandler _OnItemRemoved;
		public event ItemRemoveHandler OnItemRemoved;
		/// <summary>
		/// Acts only when the presence flag exists; a partly collected item that has only a count
		/// is left unchanged and raises no event.
		/// </summary>
		public static void RemovePlayerItem(advInventoryItem item)
		{
			string SaveName = item.SaveName != string.Empty ? item.SaveName : item.Name;
			if (PRIRATIX.Profile.IsLocalVarExist(SaveName, ProfileLocation))
			{
				SavePlayerHaveItem(item, false);
				if(_OnItemRemoved != null)
					_OnItemRemoved(item);
			}
		}
		private void ItemRemoved(advInventoryItem item)
		{
			// Unlike ItemAdded, this handler does not check membership in SerializedItems, and the
			// instance event is raised whether or not the item was cached.
			if(!bLoaded)
				LoadPlayerItems();
			if(PlayerItems.Contains(item))
			{
				PlayerItems.Remove(item);
			}
			if(OnItemRemoved != null)
				OnItemRemoved(item);
		}

		public static bool IsPlayerHaveItem(advInventoryItem item)
		{
			bool bHave = false;
			if (item != null)
			{
				string SaveName = item.SaveName != string.Empty ? item.SaveName : item.Name;
				bHave = PRIRATIX.Profile.IsLocalVarExist(SaveName, ProfileLocation);
			}
			// When the direct key is missing and the object name differs from SaveName, items with
			// the same Name in this manager and its additional inventories are checked under their
			// own keys.
			if(!bHave && item != null && item.name != item.SaveName)//объект в сцене с обрезанным именем
			{
				foreach(var i in GetInstance().SerializedItems)
				{
					if(i.Name == item.Name)
					{
						string iSaveName = i.SaveName != string.Empty ? i.SaveName : i.Name;
						bHave = PRIRATIX.Profile.IsLocalVarExist(iSaveName, ProfileLocation);
						if(bHave) break;
					}
				}
				if(!bHave)
				{
					foreach(var inventory in GetInstance().AdditionalInventories)
					{
						foreach(var i in inventory.SerializedItems)
						{
							if(i.Name == item.Name)
							{
								string iSaveName = i.SaveName != string.Empty ? i.SaveName : i.Name;
								bHave = PRIRATIX.Profile.IsLocalVarExist(iSaveName, ProfileLocation);
								if(bHave) break;
							}
						}
					}
				}
			}
			return bHave;
		}

		public static void SavePlayerHaveItem(advInventoryItem item, bool bHave)
		{
			string SaveName = item.SaveName != string.Empty ? item.SaveName : item.Name;
			if (bHave)
			{
				PRIRATIX.Profile.SaveLocalVar(SaveName, true, ProfileLocation);
			}
			else
			{
				// Both the flag and the count are deleted, so a multi-part item starts again from
				// zero.
				PRIRATIX.Profile.DeleteLocalVar(SaveName, ProfileLocation);
				PRIRATIX.Profile.DeleteLocalVar(SaveName + "_TotalCount", ProfileLocation);
			}			
		}

		public static bool LoadPlayerHaveItem(advInventoryItem item)
		{
			bool bHave = false;
			if (item != null)
			{
				string SaveName = item.SaveName != string.Empty ? item.SaveName : item.Name;
				bHave = PRIRATIX.Profile.IsLocalVarExist(SaveName, ProfileLocation);
			}
			return bHave;
		}
		public static void SavePlayerItemTotalCount(advInventoryItem item, int totalCount)
		{
			string SaveName = item.SaveName != string.Empty ? item.SaveName : item.Name;
			PRIRATIX.Profile.SaveLocalVar(SaveName + "_TotalCount", totalCount, ProfileLocation);
		}
		public static int LoadPlayerItemTotalCount(advInventoryItem item)
		{
			int items = 0;
			string SaveName = item.SaveName != string.Empty ? item.SaveName : item.Name;
			// A missing count reads as 0.
			if(PRIRATIX.Profile.IsLocalVarExist(SaveName + "_TotalCount", ProfileLocation))
				items = PRIRATIX.Profile.LoadLocalVar<int>(SaveName + "_TotalCount", ProfileLocation);
			return items;
		}
		public static void SaveItemAddingOrder(advInventoryItem item, int addingOrder)
		{
			string SaveName = item.SaveName != string.Empty ? item.SaveName : item.Name;
			PRIRATIX.Profile.SaveLocalVar(SaveName + "_AddingOrder", addingOrder, ProfileLocation);
		}
		public static int LoadItemAddingOrder(advInventoryItem item)
		{
			int addingOrder = 0;
			string SaveName = item.SaveName != string.Empty ? item.SaveName : item.Name;
			if(PRIRATIX.Profile.IsLocalVarExist(SaveName + "_AddingOrder", ProfileLocation))
				addingOrder = PRIRATIX.Profile.LoadLocalVar<int>(SaveName + "_AddingOrder", ProfileLocation);
			return addingOrder;
		}

		/// <summary>
		/// Clears the profile only for this asset's items and raises no removal events.
		/// </summary>
		public void RemoveAllPlayerItems()
		{
			foreach (var item in SerializedItems)
			{
				SavePlayerHaveItem(item, false);
			}
			PlayerItems.Clear();
		}

		public List<advInventoryItem> GetAllPlayerItems()
		{
			if(!bLoaded)
				LoadPlayerItems();
			return PlayerItems;
		}

		public void SortItemsByAddingOrder()
		{
			OrderComparer oc = new OrderComparer();
			if (oc != null)
				PlayerItems.Sort(oc);
		}

		/// <summary>
		/// Null items sort first; all others compare by ascending AddingOrder.
		/// </summary>
		public class OrderComparer : IComparer<advInventoryItem> {
			public OrderComparer() 
			{ }
			public int Compare(advInventoryItem object1, advInventoryItem object2) {
				if (object1 == null) {
					if (object2 == null) 
						return 0;
					return -1;
				}
				if (object2 == null) return 1;
				return object1.AddingOrder.CompareTo(object2.AddingOrder);
			}
		}
	}
}
