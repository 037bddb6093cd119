using UnityEngine;
using Adv;

namespace PRIRATIX
{
	// Иконка, указывающая на действие в зоне
	public class GamepadZoneIcon : MonoBehaviour
	{
		#region Внешние компоненты

		[Tooltip("Иконка, указывающая на применение итема инвентаря.")]
		public GameObject UseItemIcon;
		[Tooltip("Место для показа выбранного итема инвентаря.")]
		public Transform InventoryItemPlace;
		[Tooltip("Опция включена - иконка статична, иначе - иконка перемещается за курсором.")]
		public bool IsStatic;
		[Tooltip("Опция включена - иконка статична, иначе - иконка перемещается за курсором.")]
		public bool ShowWhenCursorHided = false;
		[Tooltip("Опция включена - в качестве парента для иконки будет использоваться рут сцены, иначе - объект, для которого иконка создается.")]
		public bool RootParent = true;

		#endregion Внешние компоненты

		#region Используемые компоненты

		private Transform InventoryItem = null;
		private Camera ItemCamera = null;

		private Transform MyTransform = null;
		private Camera MyCamera = null;

		#endregion Используемые компоненты

		#region Unity callbacks

		// Use this for initialization
		void Start ()
		{
			MyTransform = transform;
			MyCamera = GestureManager.FindObjectRenderCamera(gameObject);

			ShowSelectedItem();

			// Hidden from the start when the cursor is hidden, unless ShowWhenCursorHided is set.
			if(ShowWhenCursorHided == false)
				gameObject.SetActive(!PlayerCursor.IsHided);

			// События инвентаря
			advInventoryVisual_Gamepad.OnItemSelected += OnInventoryItemSelected;

			// Событие на геймпад
			GamepadManager.OnActivate += OnGamepadActivate;

			// Событие на курсор
			PlayerCursor.OnCursorHide += OnCursorHide;
		}
		
		// Destructor
		void OnDestroy()
		{
			// The item copy is parented under the inventory item, not under the icon, so it has to
			// be destroyed here explicitly.
			if(InventoryItem)
				Destroy(InventoryItem.gameObject);

			// События инвентаря
			advInventoryVisual_Gamepad.OnItemSelected -= OnInventoryItemSelected;

			// Событие на геймпад
			GamepadManager.OnActivate -= OnGamepadActivate;

			// Событие на курсор
			PlayerCursor.OnCursorHide -= OnCursorHide;
		}

		// Update is called once per frame
		void Update ()
		{
			if(IsStatic == false)
			{
				UpdatePosition();
			}
		}

		#endregion Unity callbacks

		#region Функции

		private void UpdatePosition()
		{
			if(MyTransform && MyCamera)
			{
				// Локальная позиция мыши на Z = 0
				Vector3 posScreen = MyCamera.ScreenToWorldPoint(gzInputManager.GetMousePosition());
				// Flattens the world position to Z = 0 so the icon stays in the UI plane.
				posScreen.z = 0f;
				
				// Позиция иконке на экране не меняется
				MyTransform.position = posScreen;
				// Позиция выбранного итема инвентаря
				if(ItemCamera)
				{
					// Maps the placeholder's screen position into the item camera's space, because
					// the copy is rendered by a different camera.
					InventoryItem.position = ItemCamera.ScreenToWorldPoint(MyCamera.WorldToScreenPoint(InventoryItemPlace.position));
				}
			}
		}

		// События инвентаря: текущий итем изменился-пришло время показать его
		private void OnInventoryItemSelected(advInventoryItemVisual item)
		{
			ShowSelectedItem(item);
		}

		// Показ иконки текущего итема на основе адв. гуя
		private void ShowSelectedItem()
		{
			// Skips the scene search when there is no item place and no use icon to update.
			if(InventoryItemPlace || UseItemIcon)
			{
				advInventoryVisual_Gamepad visual = null;
				advInventoryItemVisual item = null;

				visual = FindObjectOfType(typeof(advInventoryVisual_Gamepad)) as advInventoryVisual_Gamepad;
				if(visual)
					item = visual.GetSelectedItem();
					
				ShowSelectedItem(item);
			}
		}

		private void ShowSelectedItem(advInventoryItemVisual visualItem)
		{
			// A null item keeps any previous copy; only the use icon is hidden.
			if(InventoryItemPlace && visualItem)
			{
				// Уничтожаем существующий визуальный объект
				if(InventoryItem)
					Destroy(InventoryItem.gameObject);
				
				// Создаем новый визуальный объект
				InventoryItem = Transform.Instantiate(visualItem.transform) as Transform;
				if(InventoryItem)
				{
					// Парент
					InventoryItem.parent = visualItem.transform;
					
					// Скэйл и уровень относительно иконки итема
					Vector3 scale = visualItem.transform.localScale;
					scale.x *= InventoryItemPlace.localScale.x;
					scale.y *= InventoryItemPlace.localScale.y;
					InventoryItem.localScale = scale;
					
					// Позиционирование
					ItemCamera = GestureManager.FindObjectRenderCamera(InventoryItem.gameObject);
					if(ItemCamera && MyCamera)
					{
						InventoryItem.position = ItemCamera.ScreenToWorldPoint(MyCamera.WorldToScreenPoint(InventoryItemPlace.position));
					}
					
					// Отключаем драгабл в событиях геймпада
					DragableObject drag = InventoryItem.GetComponent<DragableObject>();
					if(drag)
					{
						// Removing the drag component keeps the displayed copy from reacting as a
						// draggable item.
						Destroy(drag);
					}
				}
			}

			// Иконку "Выбор" надо показывать только если выбран итем
			if(UseItemIcon)
				UseItemIcon.SetActive(visualItem != null ? true : false);
		}


		// Создает иконку зоны
		static public GamepadZoneIcon Create(GamepadZoneIcon origin, Transform parent, Vector3 pos)
		{
			// Builds an icon from a prefab. Under an NGUI panel it parents to the panel; otherwise
			// it parents to the scene root or to the given parent and divides out the root's lossy
			// scale.
			GamepadZoneIcon result = Instantiate(origin) as GamepadZoneIcon;
			if(result != null)
			{
				Vector3 localScale = result.transform.localScale;
				UIPanel panel = parent.GetComponentInParent<UIPanel>();
				if(panel)
				{
					// NGUI режим - парент для иконки - это панель
					result.transform.parent = panel.transform;
					
					// 16:9 screen for 4:3 rate: NGUI Hack
					if(!gzApplication.IsWideScreen() && parent.GetComponentInParent<GfxAdjustNGUI_Camera>())
					{
						// Height compensation for non-wide screens. For example, at 4:3 scaleY is
						// 0.75, giving 0.5625 / 0.75 = 0.75, so the icon's height shrinks to 75%.
						const float maxAspect = 9f / 16f;
						float scaleY = Screen.height / (float)Screen.width;
						float adjustScaleY = maxAspect / scaleY;
						
						localScale.y *= adjustScaleY;
					}
					
					result.transform.localScale = localScale;
				}
				else
				{
					// Унитевый режим - парент для иконки нужно конвертировать в текущий парент
					result.transform.parent = result.RootParent ? parent.root : parent;
					
					// Скэйл и уровень - корректировать для иконки
					Vector3 parentScale = parent.root.lossyScale;
					// Divides by the root's scale even when RootParent is false and the icon sits
					// under the parent itself.
					localScale.x /= parentScale.x;
					localScale.y /= parentScale.y;
					localScale.z /= parentScale.z;
					
					// 16:9 screen for 4:3 rate: NGUI Hack
					if(!gzApplication.IsWideScreen())
					{
						const float maxAspect = 9f / 16f;
						float scaleY = Screen.height / (float)Screen.width;
						float adjustScaleY = maxAspect / scaleY;
						
						localScale.y *= adjustScaleY;
					}
					
					result.transform.localScale = localScale;
				}
				
				// Camera and transform are set here because Start has not run yet when the first
				// position is computed below.
				result.MyCamera = GestureManager.FindObjectRenderCamera(result.gameObject);
				result.MyTransform = result.transform;

				// Позиция на экране
				if(result.IsStatic)
				{
					result.MyTransform.position = pos;
				}
				else
				{
					result.UpdatePosition();
				}
			}		

			return result;
		}

		// Отключение геймпада
		private void OnGamepadActivate(bool bActive)
		{
			if(bActive == false)
			{
				// Any deactivation removes the icon; a new one must be created through Create.
				Destroy(gameObject);
			}
		}

		// Событие на курсор: скрывается
		private void OnCursorHide(bool bHide)
		{
			// The bHide value is ignored: any cursor hide event removes the icon unless
			// ShowWhenCursorHided is set.
			if(ShowWhenCursorHided == false)
			{
				Destroy(gameObject);
			}
		}

		// События кнопок: при нажатии на зону (иконку) запускаем анимацию
		public virtual void OnButtonClick()
		{
			GamepadIcon_PressEffect [] effect = GetComponentsInChildren<GamepadIcon_PressEffect>();
			foreach(GamepadIcon_PressEffect item in effect)
			{
				if(item.DropItemEffect == false)
					item.StartEffect();
			}
		}
		// При нажатии на зону (иконку) "сброса" итема(если есть), запускаем анимацию
		public virtual void OnButtonDropClick()
		{
			GamepadIcon_PressEffect[] effect = GetComponentsInChildren<GamepadIcon_PressEffect>();
			foreach(GamepadIcon_PressEffect item in effect)
			{
				if(item.DropItemEffect == true)
					item.StartEffect();
			}
		}

		#endregion Функции

	}
}
