/*
 * Shows gamepad icon hints for drag-rotating a mgRotationItem. When idle and hovered, a press icon
 * appears. During rotation, a move icon appears, plus a put icon while the press button is not
 * held. Hover and rotation begin and end come from the RotateObject, and press and release come
 * from PressActionName. Each of these events stores its flag and re-runs OnItemOver with the
 * current hover state, which rebuilds the icons.
 */
using UnityEngine;
using PRIRATIX;
using Rewired;

namespace Minigames
{
	[RequireComponent(typeof(mgRotationItem))]
	public class mgRotationItemByDrag_Gamepad : MonoBehaviour 
	{
		[Tooltip("Префаб иконки - нажать на итем.")]
		public GamepadZoneIcon PressIconPrefab;
		[Tooltip("Префаб иконки - отпустить итем.")]
		public GamepadZoneIcon PutIconPrefab;
		[Tooltip("Префаб иконки - перемещать курсор для вращения итем.")]
		public GamepadZoneIcon MoveIconPrefab;
		
		[Tooltip("Имя экшена для нажатия на итем (после чего стартует вращение).")]
		public string PressActionName = string.Empty;
		
		/// <summary>
		/// The RotateObject is expected through mgRotationItem's own RequireComponent. The event
		/// hookups still check that it exists.
		/// </summary>
		RotateObject MyRotable;
		
		private bool IsOver;
		/// <summary>
		/// True from rotation begin to rotation end, and it decides between press hints and move
		/// hints.
		/// </summary>
		private bool IsMoving;
		/// <summary>
		/// True while the press action's button is held, which suppresses the put icon.
		/// </summary>
		private bool IsPress;
		private GamepadZoneIcon Icon;
		private GamepadZoneIcon PutIcon;
		
		void Awake()
		{
			MyRotable = GetComponent<RotateObject>();
		}

		void OnEnable()
		{
			if (MyRotable)
			{
				MyRotable.OnZoneOver += OnItemOver;
				MyRotable.OnRotateBegin += OnItemRotateStart;
				MyRotable.OnRotateEnd += OnItemRotateEnd;
			}
			
			if (PressActionName != null)
			{
				GamepadManager.AddInputEventDelegate_ButtonPress(PressActionName, OnPressSlider);
				GamepadManager.AddInputEventDelegate_ButtonRelease(PressActionName, OnReleaseSlider);
			}
		}
		
		void OnDisable()
		{
			if (MyRotable)
			{
				MyRotable.OnZoneOver -= OnItemOver;
				MyRotable.OnRotateBegin -= OnItemRotateStart;
				MyRotable.OnRotateEnd -= OnItemRotateEnd;
			}
			
			if (PressActionName != null)
			{
				GamepadManager.RemoveInputEventDelegate_ButtonPress(PressActionName, OnPressSlider);
				GamepadManager.RemoveInputEventDelegate_ButtonRelease(PressActionName, OnReleaseSlider);
			}
		}
		
		void Start()
		{
		}
		
		bool OnItemOver(GestureObjectBase obj, bool bOver)
		{
			bool bChanged = false;
			
			// Both icons are cleared on every call and rebuilt from the current flags, so stale
			// hints never remain.
			if (Icon)
				DestroyObject (Icon.gameObject);
			
			if (PutIcon)
				DestroyObject (PutIcon.gameObject);

			if (GamepadManager.Instance.IsGamepadEnabled)
			{
				// While rotating, the icons are shown whether or not the cursor is over the item.
				if (IsMoving)
				{
					if (MoveIconPrefab)
						Icon = GamepadZoneIcon.Create(MoveIconPrefab, transform.parent, transform.position);

					if (!IsPress)
					{
						if (PutIconPrefab)
							PutIcon = GamepadZoneIcon.Create(PutIconPrefab, transform.parent, transform.position);
					}
				}
				else
				{
					if (bOver)
					{
						if (PressIconPrefab)
							Icon = GamepadZoneIcon.Create(PressIconPrefab, transform.parent, transform.position);
					}
				}
				
				// The result reports a change whenever the gamepad is enabled, even when no icon
				// is created.
				bChanged = true;
			}

			// Stored so that state changes from the rotation and button events can redraw with the
			// last known hover.
			IsOver = bOver;
			return bChanged;
		}

		void OnItemRotateStart(RotateObject obj)
		{
			IsMoving = true;
			OnItemOver(MyRotable, IsOver);
		}

		void OnItemRotateEnd(RotateObject obj)
		{
			IsMoving = false;
			OnItemOver(MyRotable, IsOver);
		}
		
		///////////////////////////////////////////////////////////////////
		//Slider
		void OnPressSlider(InputActionEventData obj)
		{
			IsPress = true;
			OnItemOver(MyRotable, IsOver);
		}

		void OnReleaseSlider(InputActionEventData obj)
		{
			IsPress = false;
			OnItemOver(MyRotable, IsOver);
		}
	}
}
