/*
 * Keeps a single container that owns one visual object per inventory item and parks unused ones
 * inside itself. Each visual is built from its item's prefab, given a drag component, a collider
 * sized from shared parameters and a hidden slot, and then added to a static list. RemoveOrDetach
 * takes slots back, destroying those not in the list or whose item is fully removed. The
 * parameters are loaded from a resources prefab on first access.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIRATIX;

namespace Adv
{
	// контейнер всех визуальных инвентарных items-ов
	public class advInventoryItemsVisualContainer : SingletonMB<advInventoryItemsVisualContainer>
	{
		public advInventoryItemPlace RemoveOrDetach(advInventoryItemPlace place, advInventoryItem itemFullRemove = null)
		{
			if (GetInstance() == null)
			{
				return null;
			}
			
			if (place && place.InventoryItemVisual)
			{
				// A slot whose visual is not in the list is not owned here, so it is destroyed
				// outright.
				if (!VisualItems.Contains(place.InventoryItemVisual))
				{
					DestroyImmediate(place.gameObject);
				}
				else
				{
					// Passing the slot's own item drops its visual for good; a later GetVisualItem
					// call for that item builds a new one.
					if (itemFullRemove && place.InventoryItemVisual && place.InventoryItemVisual.InventoryItem == itemFullRemove)
					{
						VisualItems.Remove(place.InventoryItemVisual);
						DestroyImmediate(place.gameObject);
						return null;
					}
					
					if(place.transform.parent != transform)
					{
						// A slot that is still being dragged keeps its current parent and is
						// returned to the caller. Otherwise it is reparented here, reset to unit
						// scale at the origin, and hidden; every other path returns null.
						if(place.InventoryItemVisual != null && place.InventoryItemVisual.GetDrag() != null && place.InventoryItemVisual.GetDrag().DragContinue)
						{
							return place;
						}
						
						place.transform.parent = transform;
						place.transform.localScale = Vector2.one;
						place.transform.localPosition = Vector2.zero;
						place.gameObject.SetActive(false);
					}
				}
			}

			return null;
		}
		
		public static advInventoryItemsVisualParams Params
		{
			get {
				// Load runs on first access only; a failed load still sets IsLoaded, so Params
				// then stays null with no retry.
				if (!IsLoaded) {
					Load();
					IsLoaded = true;
				}
				
				return _params;
			}
		}

		/// <summary>
		/// Entries may be destroyed objects, and the loops skip them because destroyed Unity
		/// objects compare equal to null.
		/// </summary>
		private static List<advInventoryItemVisual> VisualItems = new List<advInventoryItemVisual>();
		private static bool IsLoaded = false;
		private static advInventoryItemsVisualParams _params = null;

		private static void Load()
		{
			GameObject paramsPrefab = Resources.Load<GameObject>("InventoryItemsParams") as GameObject;
			if (paramsPrefab)
			{
				paramsPrefab = (GameObject)GameObject.Instantiate(paramsPrefab);
			}
			
			if (paramsPrefab == null)
			{
				Debug.LogError("Could't load resource: InventoryItemsParams");
				return;
			}

			paramsPrefab.transform.parent = GetInstance().transform;
			_params = paramsPrefab.GetComponent<advInventoryItemsVisualParams>();

		}

		//-------------------------------------
		// Описание синглетона проекта

		// Ссылка на единственный экземпляр класса
		private static advInventoryItemsVisualContainer					 _instance = null;

		// ------   Класс синглетона   ------
		public static advInventoryItemsVisualContainer GetInstance()
		{
			return SingletonMB<advInventoryItemsVisualContainer>.Instance;
		}
		
		private static advInventoryItemsVisualContainer CreateInstance()
		{
			GameObject container = new GameObject();
			container.name = "InventoryItemsContainer";
			DontDestroyOnLoad(container);
			return (advInventoryItemsVisualContainer)container.AddComponent(typeof(advInventoryItemsVisualContainer));
		}
		//-------------------------------------

		//-------------------------------------------------
		
		void Awake()
		{
			NGUITools.AddMissingComponent<UIRoot>(gameObject);
			NGUITools.AddMissingComponent<UIPanel>(gameObject);
		}
		
		void Start()
		{
			// Add mode builds visuals only for items not yet in the list, so visuals made earlier
			// survive.
			CreateVisualItems(true);
		}
		
		private bool ItemInVisualExist(advInventoryItem item)
		{
			if (item == null)
				return false;
			
			foreach (advInventoryItemVisual vItem in VisualItems)
			{
				if (vItem && vItem.InventoryItem == item)
				{
					return true;
				}
			}
			
			return false;
		}

		public void CreateVisualItems(bool addMode = false)
		{
			if (!addMode)
			{
				// destroy visual items
				for(int i=0; i<VisualItems.Count; i++)
				{
					if(VisualItems[i] == null)
						continue;
					
					// Destroying the parent removes the slot together with the visual; the list
					// keeps these entries, and the lookups skip them as null.
					DestroyImmediate(VisualItems[i].transform.parent.gameObject);
				}
			}
			
			advInventoryItem[] itemsArray = advInventoryManager.GetInstance().GetAllItems(true).ToArray();
			foreach (advInventoryItem item in itemsArray)
			{
				if (!addMode || (addMode && !ItemInVisualExist(item)))
				{
					CreateVisualItem(item);
				}
			}
		}

		private advInventoryItemVisual CreateVisualItem(advInventoryItem item)
		{
			// An item without a prefab gets no visual and null is returned, which GetVisualItem
			// passes on.
			if (item.ItemPrefab == null)
			{
				return null;
			}
			
			Transform instance = Instantiate(item.ItemPrefab) as Transform;
			if (instance == null)
			{
				Debug.LogError("Error instantiate inventory item " + item.Name + " from prefab!");
				return null;
			}
			
			advInventoryItemVisual instanceVisualItem = NGUITools.AddMissingComponent<advInventoryItemVisual>(instance.gameObject);
			instanceVisualItem.InventoryItem = item;
			
			advInventoryItemPlace place = CreatePlaceholder(item, instanceVisualItem);
			
			instance.parent = place.transform;
			instance.localScale = item.ItemPrefab.localScale;
			instance.localPosition = new Vector3(0, 0, 0);
			instance.gameObject.name = item.Name;
			
			
			UISprite itemUISprite = instance.gameObject.GetComponent<UISprite>();
			if (itemUISprite != null)
			{
				UISprite containerUISprite = gameObject.GetComponent<UISprite>();
				if (containerUISprite)
				{
					// The depth is the container's sprite depth plus DSortItems, for example 5 +
					// 100 = 105; with no container sprite the prefab's depth stays.
					itemUISprite.depth = containerUISprite.depth + Params.DSortItems;
				}
			}
			
			DragableObject dragItem = NGUITools.AddMissingComponent<DragableObject>(instance.gameObject);
			dragItem.AllowTouchDisabledZones = true;
			dragItem.SetReturnBack(true);
			dragItem.ReturnBackEffect = Params.ItemReturnEffect;
			dragItem.Priority = 100000;
			dragItem.Restriction = DragableObject.RestrictionStyle.Vertical;
			
			BoxCollider2D coll = NGUITools.AddMissingComponent<BoxCollider2D>(instance.gameObject);
			coll.size = Params.ItemSize;
			
			place.gameObject.SetActive(false);
			
			if (!VisualItems.Contains(instanceVisualItem))
			{
				VisualItems.Add(instanceVisualItem);
			}
			else
			{
				Debug.LogError("advInventoryItemsVisualContainer::ReturnVisualItem: visual item with name " + instanceVisualItem.name + " already contains in list!");
			}
			
			return instanceVisualItem;
		}
		
		private advInventoryItemPlace CreatePlaceholder(advInventoryItem item, advInventoryItemVisual itemVisual)
		{
			advInventoryItemPlace res = null;
			GameObject iPlace = null;

			if (Params && Params.ItemPlacePrefab)
			{
				iPlace = GameObject.Instantiate(Params.ItemPlacePrefab);
			}
			else
			{
				iPlace = new GameObject();
			}

			res = NGUITools.AddMissingComponent<advInventoryItemPlace>(iPlace.gameObject);
			// The slot and the visual reference each other, and this setter also refreshes the
			// found-parts label.
			res.InventoryItemVisual = itemVisual;
			itemVisual.InventoryItemPlace = res;
			res.name = "Place_" + item.Name;
			res.transform.parent = transform;
			res.transform.localScale = new Vector3(1, 1, 1);
			
			return res;
		}

		public advInventoryItemVisual GetVisualItem(advInventoryItem item)
		{
			advInventoryItemVisual res = null;
			
			for(int i=0; i<VisualItems.Count; i++)
			{
				if(VisualItems[i] == null)
					continue;
				
				if(VisualItems[i].InventoryItem == item)
				{
					res = VisualItems[i];
					break;
				}
			}
			
			
			// With no visual found, one is built; the result can still be null when the item has
			// no prefab.
			if (!res)
			{
				res = CreateVisualItem(item);

				Debug.Log("Creating item");
			}
			
			return res;
		}


	}
}
