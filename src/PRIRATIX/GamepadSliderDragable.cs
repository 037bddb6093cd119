/*
 * Lets a gamepad drag a UISlider in three steps: the cursor enters OverZone, the press action
 * captures the slider, and the move axis changes its value until the press action is released. All
 * three handlers are registered on GamepadManager's static tables in OnEnable and removed in
 * OnDisable. OnSliderOver is the one place that swaps the hint icon: the zone calls it, and it
 * runs again after each capture change, so the icon follows the over/captured pair.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class GamepadSliderDragable : MonoBehaviour
	{
		#region Дополнительные компоненты 

		[Tooltip("Префаб иконки - нажать на слайдер.")]
		public GamepadZoneIcon PressIconPrefab;
		[Tooltip("Префаб иконки - отпустить слайдер.")]
		public GamepadZoneIcon PutIconPrefab;
		[Tooltip("Префаб иконки - переместить слайдер.")]
		public GamepadZoneIcon MoveIconPrefab;

		[Tooltip("Зона для наведения курсора на кнопку.")]
		public GestureObjectBase OverZone;

		#endregion Дополнительные компоненты 

		[Tooltip("Имя экшена для нажатия на итем (после чего стартует перемещение слайдера).")]
		public string PressActionName = "CursorClick";
		[Tooltip("Имя экшена для перемещения курсора.")]
		public string MoveActionName = "CursorMoveUp";
		[Tooltip("Скорость перемещения ползунка.")]
		public float Speed = 2f;
		
		protected UISlider MySlider;
		protected Collider MyCollider;
		protected Collider2D MyCollider2D;
		
		void Awake ()
		{
			MySlider = GetComponent<UISlider>();
			MyCollider = GetComponentInChildren<Collider>();
			MyCollider2D = GetComponentInChildren<Collider2D>();
		}

		// Обработка включения-выключения
		void OnEnable()
		{
			if(OverZone)
			{
				OverZone.OnZoneOver += OnSliderOver;
			}

			if(PressActionName != null)
			{
				GamepadManager.AddInputEventDelegate_ButtonPress(PressActionName, OnPressSlider);
				GamepadManager.AddInputEventDelegate_ButtonRelease(PressActionName, OnReleaseSlider);
			}

			if(MoveActionName != string.Empty)
				GamepadManager.AddInputEventDelegate_AxisActive(MoveActionName, OnMoveSlider);
		}
		
		void OnDisable()
		{
			if(OverZone)
			{
				OverZone.OnZoneOver -= OnSliderOver;
			}

			if(PressActionName != null)
			{
				GamepadManager.RemoveInputEventDelegate_ButtonPress(PressActionName, OnPressSlider);
				GamepadManager.RemoveInputEventDelegate_ButtonRelease(PressActionName, OnReleaseSlider);
			}

			if(MoveActionName != string.Empty)
				GamepadManager.RemoveInputEventDelegate_AxisActive(MoveActionName, OnMoveSlider);
		}
		
		// Use this for initialization
		void Start ()
		{
		}

		#region Слайдер: курсор над слайдером-не надо

		/// <summary>
		/// IsSliderOver is updated whether or not the gamepad is enabled. IsSliderCaptured changes
		/// only on press and release.
		/// </summary>
		private bool IsSliderOver = false;
		private bool IsSliderCaptured = false;

		private GamepadZoneIcon Icon;
		private GamepadZoneIcon PutIcon;
		
		// Обработка события
		private bool OnSliderOver(GestureObjectBase obj, bool bOver)
		{
			bool bResult = false;
			
			// Уничтожаем существующие иконки
			if(Icon)
				DestroyObject(Icon.gameObject);
			
			if(PutIcon)
				DestroyObject(PutIcon.gameObject);
			
			if(SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
			{
				if(IsSliderCaptured)
				{
					// Показываем иконку-захвач (только если ссылка на иконку есть)
					if(MoveIconPrefab)
						Icon = GamepadZoneIcon.Create(MoveIconPrefab, transform.parent, transform.position);
				}
				else
				{
					// Показываем иконку (только если ссылка на иконку есть и курсор над слайдером есть)
					if(bOver && PressIconPrefab)
						Icon = GamepadZoneIcon.Create(PressIconPrefab, transform.parent, transform.position);
				}

				bResult = true;
			}
			
			IsSliderOver = bOver;
			
			return bResult;
		}

		#endregion Слайдер: курсор над слайдером-не надо


		#region Управление: нажатие на иконку

		// Нажатие на клавишу
		void OnPressSlider(Rewired.InputActionEventData obj)
		{
			// Capture needs the cursor over the zone; a press elsewhere is ignored. Re-running
			// OnSliderOver swaps the press hint for the move hint.
			if(IsSliderOver)
			{
				IsSliderCaptured = true;
				OnSliderOver(OverZone, IsSliderOver);

			}

		}

		// Отпускание клавиши
		void OnReleaseSlider(Rewired.InputActionEventData obj)
		{
			// Release is accepted after the cursor has left the zone, so a drag begun inside ends
			// wherever the button goes up.
			if(IsSliderCaptured)
			{
				IsSliderCaptured = false;
				OnSliderOver(OverZone, IsSliderOver);

			}
		}

		// Изменение значения слайдера
		void OnMoveSlider(Rewired.InputActionEventData data)
		{
			// Movement needs capture as well as the visibility test. Axis 0.5 with Speed 2 at 50
			// fps adds 0.5 × 2 × 0.02 = 0.02 per event.
			if(SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
			{
				if(MySlider && MySlider.alpha > 0f || MyCollider && MyCollider.enabled || MyCollider2D && MyCollider2D.enabled)
				{
					if(IsSliderCaptured)
					{
						MySlider.value += data.GetAxis() * Speed * Time.deltaTime;
					}
				}
			}
		}

		#endregion Управление: нажатие на иконку
	}
}
