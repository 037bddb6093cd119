using UnityEngine;
using System.Collections.Generic;

namespace PRIRATIX {

	/// <summary>
	/// Визуализация Коллекций.
	/// </summary>
	public class CollectionVisual : MonoBehaviour {

		#region Public variables
		/// <summary>
		/// Collection, чьи элементы будут отображены.
		/// </summary>
		public Collection collection;

		/// <summary>
		/// Опциональный компонент (можно оставить пустым), который будет управлять страницами. 
		/// </summary>
		public PageChange pageChanger;

		/// <summary>
		/// Отображать лишь предметы, открытые в игре?
		/// </summary>
		public bool ShowOnlyCollectedItems;

		/// <summary>
		/// Вручную задать предметы коллекции?
		/// </summary>
		public bool CustomItemPlace;

		/// <summary>
		/// Places that show items; when left empty in the inspector, Start fills the list from
		/// child objects, and their order sets which item lands in which slot.
		/// </summary>
		public List<CollectionItemPlace> placeholders = new List<CollectionItemPlace>();

		/// <summary>
		/// Режимы просмотра коллекции.
		/// </summary>
		public List<CollectionMode> modes = new List<CollectionMode>();
		#endregion
		#region Protected/private variables
		/// <summary>
		/// Filled from collection by InitializeItems; holds only collected items when
		/// ShowOnlyCollectedItems is set.
		/// </summary>
		protected List<CollectionItem> items = new List<CollectionItem>();
		#endregion

		#region MonoBehaviour functions
		/// <summary>
		/// Order matters: the mode is chosen before items are loaded so they come from the selected
		/// mode's collection, and page counts need placeholders and items first.
		/// </summary>
		void Start () {
			if (pageChanger != null) {
				pageChanger.OnPageChange += OnPageChange;
			}
			CollectionMode.OnModeClick += OnModeClick;	
			InitializeModes();
			SelectLastMode();
			InitializePlaceholders();
			InitializeItems();
			InitializePageChanger();
			// With a page changer, items appear through its OnPageChange callback; without one,
			// the first page is shown here directly.
			if (pageChanger == null) {
				ShowItems(0);
			}
		}

		/// <summary>
		/// Picks the mode whose collection has the highest use order, so the view reopens on the
		/// collection used most recently; modes without a collection are skipped.
		/// </summary>
		private void SelectLastMode() {
			if (modes.Count > 0) {
				CollectionMode lastCollection = null;
				int lastOrder = -1;
				foreach (var mode in modes) {
					if (mode.collection == null) {
						continue;
					}
					var order = mode.collection.GetUseOrder();
					if (order > lastOrder) {
						lastCollection = mode;
						lastOrder = order;
					}
				}
				if (lastCollection != null) {
					SelectMode(lastCollection);
				}
			}
		}

		void OnDestroy() {
			if (collection) {
				// Clears the new item mark so the next opening does not jump to its page again.
				collection.SetNewItemInCollection(null);
			}
			if (pageChanger != null) {
				pageChanger.OnPageChange -= OnPageChange;
			}
			// The static event would otherwise keep this destroyed component subscribed.
			CollectionMode.OnModeClick -= OnModeClick;
		}
		#endregion

		#region Public and abstract functions
		/// <summary>
		/// Вызывается как при нажатии на кнопку режима просмотра, так и при смене Collection.
		/// </summary>
		public delegate void ItemsShownHandler(List<CollectionItem> items);
		public event ItemsShownHandler OnItemsShown;  
		public delegate void SelectModeHandler(CollectionMode selectedMode);
		public event SelectModeHandler OnModeSelected;

		/// <summary>
		/// Сменить на клиенте активную коллекцию.
		/// </summary>
		public void ChangeCollection(Collection newCollection) {
			// On null the old collection stays, and the view is still rebuilt from it.
			if (newCollection == null) {
				Debug.LogError("newCollection == null");
			} else {
				collection = newCollection;
				collection.SetCollectionUsed();
			}
			InitializeItems();
			InitializePageChanger();
			if (pageChanger == null) {
				DestroyVisibleItems();
				ShowItems(0);
			}
		}
		#endregion
		#region Private functions
		/// <summary>
		/// The event is static, so every CollectionVisual gets the click, even ones that do not own
		/// this mode.
		/// </summary>
		void OnModeClick(CollectionMode mode) {
			SelectMode(mode);
			InitializeItems();
			InitializePageChanger();
			if (pageChanger == null) {
				DestroyVisibleItems();
				ShowItems(0);
			}
		}

		/// <summary>
		/// Выбор нового режима.
		/// </summary>
		/// <param name="mode">выбранный режим</param>
		private void SelectMode(CollectionMode mode) {
			if (mode.collection == null) {
				Debug.LogError("mode.collection == null");
				return;
			}
			collection = mode.collection;
			collection.SetCollectionUsed();
			if (OnModeSelected != null) {
				OnModeSelected(mode);
			}
		}

		/// <summary>
		/// Если вручную массив modes не задавался, придется его пополнить.
		/// </summary>
		void InitializeModes() {
			// Only fills from children when nothing was set by hand; a hand-set list is used as
			// is.
			if (modes.Count == 0) {
				modes.AddRange(gameObject.GetComponentsInChildren<CollectionMode>());
			}
		}

		/// <summary>
		/// Если вручную массив placeholders не задавался, придется его пополнить.
		/// </summary>
		void InitializePlaceholders() {
			if (placeholders.Count == 0) {
				placeholders.AddRange(gameObject.GetComponentsInChildren<CollectionItemPlace>());
			}
		}

		/// <summary>
		/// Подготавливает items к отображению.
		/// </summary>
		protected virtual void InitializeItems() {
			// Cleared first, so a missing collection leaves an empty list rather than stale items.
			items.Clear();
			if (collection == null) {
				Debug.LogError("CollectionVisual: collection == null!");
				return;
			}

			if (ShowOnlyCollectedItems) {
				var coll = collection.GetAllCollectedItems();
				items.AddRange(coll);
			} else {
				var coll = collection.GetAllItems();
				items.AddRange(coll);
			}
			
		}

		void InitializePageChanger() {
			if (pageChanger == null) {
				return;
			}

			// Страниц не будет, когда нет мест для показа предметов.
			if (placeholders.Count == 0) {
				pageChanger.NumPages = 0;
				pageChanger.CurrentPage = 0;
				return;
			}
			// Rounds up: 10 items in 4 places gives 2 full pages plus 1 partial, so 3 pages.
			pageChanger.NumPages = items.Count / placeholders.Count;
			if (items.Count % placeholders.Count > 0) {
				pageChanger.NumPages++;
			}

			var newitem = collection ? collection.GetNewItemInCollection() : null;
			if (newitem == null) {
				// Keeps the current page but clamps it to the last page; with no items NumPages is
				// 0 and the page becomes -1.
				int startPage = pageChanger.CurrentPage;
				if (startPage >= pageChanger.NumPages) {
					startPage = pageChanger.NumPages - 1;
				}
				pageChanger.CurrentPage = startPage;
			} else {
				// Jumps to the page of the new item, matched by Name; if it is not in items, page
				// 0 is used.
				int k = 0;
				for (int i = 0; i < items.Count; i++) {
					if (items[i].Name == newitem.Name) {
						k = i;
						break;
					}
				}
				// Integer division: item 9 with 4 places is on page 2.
				pageChanger.CurrentPage = k / placeholders.Count;
			}
		}

		void OnPageChange(int OldPage, int NewPage) {
			// Old instances go first, since each page change instantiates fresh prefabs.
			DestroyVisibleItems();
			ShowItems(NewPage);
		}
		void DestroyVisibleItems() {
			foreach (var place in placeholders) {
				if (place.CurrentItem != null) {
					Object.DestroyObject(place.CurrentItem);
					place.CurrentItem = null;
					place.CurrentCollectionItem = null;
				}
			}
		}

		/// <summary>
		/// Отображает текущие предметы по номеру страницы.
		/// </summary>
		void ShowItems(int numPage) {
			var FinallyShownItems = new List<CollectionItem>();
			for (int i = 0; i < placeholders.Count; i++) {
				var place = placeholders[i];
				CollectionItem item = null;

				// Либо берем предметы из кастомной коллекции...
				if (CustomItemPlace) {
					// In custom mode every place shows its own fixed item and the page number is
					// ignored.
					item = place.CustomItem;
					if (place.CustomItem == null) {
						Debug.LogError("place.CustomItem == null");
					}
				// ... либо из общего массива предметов.
				} else {
					// Item index for this place: place 2 on page 1 with 4 places gives 6.
					var itemnum = i + numPage * placeholders.Count;
					// Предмет по номеру для показа существует? (не все места обязательно будут заняты на последней странице)
					if (itemnum >= 0 && itemnum < items.Count) {
						item = items[itemnum];
					}
				}

				// Не все места обязательно будут заняты на последней странице.
				if (item != null) {

					OnItemShow(item, place);

					FinallyShownItems.Add(item);

				}
				
			}

			// Listeners are not called for an empty page.
			if (FinallyShownItems.Count > 0 && OnItemsShown != null) {
				OnItemsShown(FinallyShownItems);
			}
		}

		/// <summary>
		/// Показывает конкретный предмет, с ним связанный.
		/// </summary>
		/// <remarks>
		/// Сделано так, чтобы какие-то части можно было переопределить в наследнике.
		/// </remarks>
		protected virtual void OnItemShow(CollectionItem item, CollectionItemPlace place) {

			// Set even when no prefab is instantiated, so the place always knows its item.
			place.CurrentCollectionItem = item;
			if (!place.DontInstantiateFromPrefab) {
				if (item.ItemPrefab == null) {
					Debug.LogError("CollectionVisual: ItemPrefab == null, item: " + item.Name);
				} else {
					var loadedObj = Instantiate(item.ItemPrefab);
					if (loadedObj != null) {
						place.CurrentItem = loadedObj.gameObject;

						if (place.ItemPlace != null) {
							// Сохраняем размер, потому что при присоединении этот самый загруженный объект может быть смасштабирован вместе с родителем
							Vector3 tmpScale = loadedObj.localScale;
							Vector3 tmpPos = loadedObj.localPosition;
							// Reparenting may rescale the object with the new parent, so local
							// position and scale are saved and written back.
							loadedObj.parent = place.ItemPlace.transform;
							loadedObj.localPosition = tmpPos;
							loadedObj.localScale = tmpScale;
						}
					}
				}
			}

			if (place.DeactivateNotCollectedItem) {
				// A hidden place skips the button, color and caption updates below.
				place.gameObject.SetActive(item.Collected);
			} else {
				if (place.DisableButtonsNotCollectedItem) {
				var btns = place.GetComponentsInChildren<UIButton>();
				foreach (var b in btns) {
					// Both flags are set: isEnabled changes the button's look and input, enabled
					// turns the component itself off.
					b.isEnabled = item.Collected;
					b.enabled = item.Collected;
				}
			}
				if (place.ChangeColorNotCollectedItem) { // Изменить цвет не собранного предмета.
					var sprs = place.GetComponentsInChildren<UISprite>();
					foreach (var spr in sprs) {
						spr.color = item.Collected ? place.CollectedItemColor : place.NotCollectedItemColor;
					}
				}
				if (place.ItemCaption != null) {
					SetText(place.ItemCaption, item.CaptionID);
				}
				if (place.ItemDescription != null) {
					SetText(place.ItemDescription, item.DescriptionID);
				}
			}
		}

		/// <summary>
		/// Установить текст компонента, в зависимости от того, что это за компонент.
		/// </summary>
		void SetText(GameObject obj, string textID) {
			if (obj != null) {
				// An empty ID writes straight to the UILabel, which clears the text without a
				// localization lookup.
				if (textID == string.Empty) { // Если textID пустое, то можно убрать этот Localize и ставить текст в лоб.
					var uilabel = obj.GetComponent<UILabel>();
					if (uilabel != null) {
						uilabel.text = textID;
					}
				} else {
					var uiLabel2Localize = obj.GetComponent<I2.Loc.Localize>();
					// Expects a Localize component on every caption whose ID is not empty.
					uiLabel2Localize.SetTerm(textID, null);
					uiLabel2Localize.OnLocalize(true);
				}
			}
		} 
		#endregion
	}
}
