/*
 * Lets a gamepad rotate a mgRotationItem with two button actions while the cursor hovers over it.
 * Hover comes from OverZone, or from the RotateObject when no OverZone is set. A hover icon
 * appears only while the gamepad is enabled, the item is active, any mgSwapItem on the object is
 * unlocked and no swap selection is pending. Swap controller events and item activation cause
 * hover to be re-evaluated. OverZone is shown only while a gamepad is enabled.
 */
using UnityEngine;
using System.Collections;
using Rewired;
using PRIRATIX;
using Adv;

namespace Minigames
{
	[RequireComponent(typeof(mgRotationItem))]
	public class mgRotationItemByButtons_Gamepad : MonoBehaviour
	{
		[Tooltip("Префаб иконки, которая будет отображаться при наведении на итем.")]
		public GamepadZoneIcon OverIconPrefab;
		[Tooltip("Доп. зона, при наведении мышки на которую будет срабатывать наведение на данный итем. Если не указано - используется RotateObject у данного объекта.")]
		public GestureObjectBase OverZone;
		
		private bool IsOver;
		private GamepadZoneIcon OverIcon;

		[Tooltip("Имя экшена для вращения против часовой стрелки.")]
		public string RotateCounterClockwise_ActionName = string.Empty;
		[Tooltip("Имя экшена для вращения по часовой стрелки.")]
		public string RotateClockwise_ActionName = string.Empty;
		
		RotateObject MyRotate;
		mgRotationItem MyRotationItem;
		mgSwapItem MySwapItem;
		/// <summary>
		/// Set by the static swap controller events, so a selection of any swap item suppresses
		/// this item's icon.
		/// </summary>
		bool IsSelectedItem;
		void Awake()
		{
			MyRotate = GetComponent<RotateObject>();
			MyRotationItem = GetComponent<mgRotationItem>();
			MySwapItem = GetComponent<mgSwapItem>();
		}

		/// <summary>
		/// Hover, activation, swap and input handlers live only while the component is enabled.
		/// Gamepad activation and action-finished handlers, hooked in Start, stay hooked until
		/// OnDestroy.
		/// </summary>
		void OnEnable()
		{
			if (OverZone)
			{
				OverZone.OnZoneOver += OnGamepadOver;
			}
			else
			{
				MyRotate.OnZoneOver += OnGamepadOver;
			}

			MyRotationItem.OnItemActivate += HandleOnItemActivate;
			mgSwapController.OnItemSelected += HandleOnItemSelected;
			mgSwapController.OnItemUnselected += HandleOnItemUnselected;
			mgSwapController.OnItemsSwapStart += HandleOnItemsSwapStart;
			mgSwapController.OnItemSwaped += HandleOnItemSwaped;
			if (RotateCounterClockwise_ActionName != null)
			{
				GamepadManager.AddInputEventDelegate_ButtonPress(RotateCounterClockwise_ActionName, OnRotateCounterClockwise);
			}
			if (RotateClockwise_ActionName != null)
			{
				GamepadManager.AddInputEventDelegate_ButtonPress(RotateClockwise_ActionName, OnRotateClockwise);
			}
		}

		void OnDisable()
		{
			if (OverZone)
			{
				OverZone.OnZoneOver -= OnGamepadOver;
			}
			else
			{
				MyRotate.OnZoneOver -= OnGamepadOver;
			}
			MyRotationItem.OnItemActivate -= HandleOnItemActivate;
			mgSwapController.OnItemSelected -= HandleOnItemSelected;
			mgSwapController.OnItemUnselected -= HandleOnItemUnselected;
			mgSwapController.OnItemsSwapStart -= HandleOnItemsSwapStart;
			mgSwapController.OnItemSwaped -= HandleOnItemSwaped;
			if (RotateCounterClockwise_ActionName != null)
			{
				GamepadManager.RemoveInputEventDelegate_ButtonPress(RotateCounterClockwise_ActionName, OnRotateCounterClockwise);
			}
			if (RotateClockwise_ActionName != null)
			{
				GamepadManager.RemoveInputEventDelegate_ButtonPress(RotateClockwise_ActionName, OnRotateClockwise);
			}
		}

		void HandleOnItemActivate (bool isActive)
		{
			// A change in activation resets the gesture manager's mouse-over state.
			SingletonMB<GestureManager>.Instance.ResetMouseOver();
		}

		void Start()
		{
			// Waiting one frame before reading the gamepad state to show or hide OverZone.
			StartCoroutine(DelayedUpdateOverZone());

			GamepadManager.OnActivate += OnGamepadActivate;
			advActionsManager.OnActionExecuteFinish += HandleOnActionExecuteFinish;
		}

		void OnDestroy()
		{
			GamepadManager.OnActivate -= OnGamepadActivate;
			advActionsManager.OnActionExecuteFinish -= HandleOnActionExecuteFinish;
		}

		void OnGamepadActivate(bool bActive)
		{
			if (OverZone)
			{
				OverZone.gameObject.SetActive(bActive);
			}
		}

		void HandleOnActionExecuteFinish (advAction action)
		{
			StartCoroutine(DelayedUpdateOverZone());
		}

		IEnumerator DelayedUpdateOverZone()
		{
			yield return null;
			if (OverZone)
			{
				// OverZone is shown only while a gamepad is in use.
				OverZone.gameObject.SetActive(GamepadManager.Instance.IsGamepadEnabled);
			}
		}

		bool OnGamepadOver(GestureObjectBase obj, bool bOver)
		{
			bool bChanged = false;

			// The icon is destroyed on every call and rebuilt only when all conditions hold, so at
			// most one exists.
			if (OverIcon)
				DestroyObject (OverIcon.gameObject);

			if (GamepadManager.Instance.IsGamepadEnabled && MyRotationItem.IsActive && (!MySwapItem || !MySwapItem.IsLocked))
			{
				if (!IsSelectedItem)
				{
					if (bOver)
					{
						if (OverIconPrefab)
							OverIcon = GamepadZoneIcon.Create(OverIconPrefab, transform.parent, transform.position);
					}
					
					// The result reports a change whenever the gamepad conditions pass and nothing
					// is selected, even when the pointer leaves and only the icon is removed.
					bChanged = true;
				}
			}

			// Hover is recorded whatever the conditions are. The rotate buttons check only this
			// flag, and RotateObject's enabled state gates the actual turn.
			IsOver = bOver;
			return bChanged;
		}
		
		///////////////////////////////////////////////////////////////////
		//RotateButton
		void OnRotateCounterClockwise(InputActionEventData obj)
		{
			// Counterclockwise maps to direction 1 and clockwise to -1. RotateObject interprets
			// the sign.
			if(IsOver)
				MyRotationItem.RotateByDirection(1);
		}

		void OnRotateClockwise(InputActionEventData obj)
		{
			if(IsOver)
				MyRotationItem.RotateByDirection(-1);
		}

		void HandleOnItemSelected (mgSwapItem item)
		{
			IsSelectedItem = true;
			// Re-running the hover handler with the subscribed zone and the stored hover flag
			// refreshes only the icon, without changing hover.
			OnGamepadOver(OverZone ? (GestureObjectBase)OverZone : (GestureObjectBase)MyRotate, IsOver);
		}

		void HandleOnItemUnselected (mgSwapItem item)
		{
			IsSelectedItem = false;
			OnGamepadOver(OverZone ? (GestureObjectBase)OverZone : (GestureObjectBase)MyRotate, IsOver);
		}

		void HandleOnItemsSwapStart (mgSwapItem item1, mgSwapItem item2)
		{
			OnGamepadOver(OverZone ? (GestureObjectBase)OverZone : (GestureObjectBase)MyRotate, IsOver);
		}

		void HandleOnItemSwaped (mgSwapItem item1)
		{
			OnGamepadOver(OverZone ? (GestureObjectBase)OverZone : (GestureObjectBase)MyRotate, IsOver);
		}
	}
}
