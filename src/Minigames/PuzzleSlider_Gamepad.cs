/*
 * Shows gamepad hint icons over a PuzzleSlider's DragableObject. Each hover change, drag start or
 * end, and press or release of the configured action reruns OnSliderOver. That handler destroys
 * the previous icons and builds new ones from the current flags, so at most one main icon and one
 * put icon exist. Handlers are added in OnEnable and removed in OnDisable in matching pairs.
 */
using UnityEngine;
using PRIRATIX;
using Rewired;

namespace Minigames
{
	/// This Script supports the ability to handle PuzzleSlider by Gamepad
	[RequireComponent(typeof(PuzzleSlider))]
	public class PuzzleSlider_Gamepad : MonoBehaviour 
	{
		[Tooltip("Имя экшена для нажатия на итем (после чего стартует перемещение слайдера).")]
		public string 								PressActionName = string.Empty;

		[Tooltip("Префаб иконки - нажать на слайдер.")]
		public PRIRATIX.GamepadZoneIcon						PressIconPrefab;
		[Tooltip("Префаб иконки - отпустить слайдер.")]
		public PRIRATIX.GamepadZoneIcon						PutIconPrefab;
		[Tooltip("Префаб иконки - переместить слайдер.")]
		public PRIRATIX.GamepadZoneIcon						MoveIconPrefab;

		DragableObject 				MyDragable;
		bool 						IsOver;
		bool						IsMoving;
		bool						IsPress;
		PRIRATIX.GamepadZoneIcon 			Icon;
		PRIRATIX.GamepadZoneIcon			PutIcon;
		void Awake()
		{
			MyDragable = GetComponent<DragableObject>();
		}

		void OnEnable()
		{
			if (MyDragable)
			{
				MyDragable.OnZoneOver += OnSliderOver;
				MyDragable.OnDragStart += OnSliderMoveStart;
				MyDragable.OnDragEnd += OnSliderMoveEnd;
			}
			if (PressActionName != null)
			{
				GamepadManager.AddInputEventDelegate_ButtonPress(PressActionName, OnPressSlider);
				GamepadManager.AddInputEventDelegate_ButtonRelease(PressActionName, OnReleaseSlider);
			}

		}

		void OnDisable()
		{
			if (MyDragable)
			{
				MyDragable.OnZoneOver -= OnSliderOver;
				MyDragable.OnDragStart -= OnSliderMoveStart;
				MyDragable.OnDragEnd -= OnSliderMoveEnd;
			}
			if (PressActionName != null)
			{
				GamepadManager.RemoveInputEventDelegate_ButtonPress(PressActionName, OnPressSlider);
				GamepadManager.RemoveInputEventDelegate_ButtonRelease(PressActionName, OnReleaseSlider);
			}
		}

		void Start () 
		{
		}

		bool OnSliderOver(GestureObjectBase obj, bool bOver)
		{
			bool bRes = false;
			if (Icon)
				DestroyObject(Icon.gameObject);

			if (PutIcon)
				DestroyObject(PutIcon.gameObject);
			// Icons appear only when a gamepad is enabled, and only then does the handler return
			// true; IsOver is stored either way, so later refreshes reuse the last hover state.
			if (SingletonMB<PRIRATIX.GamepadManager>.Instance.IsGamepadEnabled)
			{
				// While dragging, the move icon shows, plus the put icon unless the action button
				// is held; otherwise the press icon shows only on hover.
				if (IsMoving)
				{
					if (MoveIconPrefab)
						Icon = PRIRATIX.GamepadZoneIcon.Create(MoveIconPrefab, transform.parent, transform.position);
					if (!IsPress && PutIconPrefab)
						PutIcon = PRIRATIX.GamepadZoneIcon.Create(PutIconPrefab, transform.parent, transform.position);
				}
				else if (bOver && PressIconPrefab)
				{
					Icon = PRIRATIX.GamepadZoneIcon.Create(PressIconPrefab, transform.parent, transform.position);
				}
				bRes = true;
			}
			IsOver = bOver;
			return bRes;
		}

		void OnSliderMoveStart(PRIRATIX.DragableObject obj)
		{
			IsMoving = true;
			OnSliderOver(MyDragable, IsOver);
		}
		void OnSliderMoveEnd(PRIRATIX.DragableObject obj)
		{
			IsMoving = false;
			OnSliderOver(MyDragable, IsOver);
		}

		void OnPressSlider(InputActionEventData data)
		{
			IsPress = true;
			OnSliderOver(MyDragable, IsOver);
		}

		void OnReleaseSlider(InputActionEventData data)
		{
			IsPress = false;
			OnSliderOver(MyDragable, IsOver);
		}
	}
}
