/*
 * Moves a UISlider with a gamepad axis. While enabled, OnMove sits in GamepadManager's axis table
 * under the inherited ActionName, and each axis event adds axis × Speed × deltaTime to the value.
 * With NeedOver set, the slider moves and its icon shows only while one of the inherited buttons
 * reports itself active.
 */
using UnityEngine;

namespace PRIRATIX
{
	[RequireComponent(typeof(UISlider))]
	public class GamepadSlider : GamepadButton
	{
		[Tooltip("Скорость перемещения ползунка.")]
		public float Speed = 1f;
		[Tooltip("Нужно ли наводить курсор на зону слайдера для управления ним?.")]
		public bool NeedOver = true;
		
		protected UISlider MySlider;
		protected Collider MyCollider;
		protected Collider2D MyCollider2D;
		
		void Awake ()
		{
			base.Awake();
			MySlider = GetComponent<UISlider>();
			MyCollider = GetComponentInChildren<Collider>();
			MyCollider2D = GetComponentInChildren<Collider2D>();
		}

		// Обработка включения-выключения
		void OnEnable()
		{
			base.OnEnable();

			GamepadManager.AddInputEventDelegate_AxisActive(ActionName, OnMove);
		}
		
		void OnDisable()
		{
			if(ActionName != string.Empty)
				GamepadManager.RemoveInputEventDelegate_AxisActive(ActionName, OnMove);

			base.OnDisable();
		}

		// Перемещение
		void OnMove(Rewired.InputActionEventData data)
		{
			if(SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
			{
				// && binds tighter than ||, so the slider counts as usable if it is visible (alpha
				// above 0) or has an enabled 3D or 2D collider. Axis 1 with Speed 1 at 60 fps adds
				// about 0.017 per event.
				if(MySlider && MySlider.alpha > 0f || MyCollider && MyCollider.enabled || MyCollider2D && MyCollider2D.enabled)
				{
					if(NeedOver == false || GetActive())
					{
						MySlider.value += data.GetAxis() * Speed * Time.deltaTime;
					}
				}
			}
		}

		private bool GetActive()
		{
			bool result = false;
			foreach(var item in MyButtons)
			{
				if(item.GetButtonActive())
				{
					result = true;
					break;
				}
			}

			return result;
		}

		public override void ShowButtonIcon()
		{
			if(NeedOver == false || GetActive())
				base.ShowButtonIcon();
		}

		protected override void OnButtonOver(bool bOver)
		{
			if(SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
			{
				if(ShowIcon && NeedOver)
				{
					if(bOver)
					{
						ShowButtonIcon();
					}
					else
					{
						HideButtonIcon();
					}
				}
			}
		}
	}
}
