/*
 * Turns a hit-tested object into a click target. Click runs the static handlers, then the
 * per-object handlers, and reports whether any of them claimed the click. HitTest can flip the
 * inherited hit result. Hovering shows this object's own cursor, or its gamepad icon, instead of
 * the base one.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class ClickableObject : GestureObjectBase
	{
		// если тач попал в эту зону >> пора кликать
		[SerializeField] protected bool _inverseHitZone; // совпало с зоной - отказ
		// курсор
		[SerializeField] protected Cursor _cursor;
		public Cursor Cursor
		{
			get { return _cursor; }
			set { _cursor = value; }
		}
		public bool InverseHitZone
		{
			get { return _inverseHitZone; }
			set { _inverseHitZone = value; }
		}
				
		public delegate bool ClicktHandler(ClickableObject obj);
		public static event ClicktHandler OnClickBroadcast;
		public delegate bool ClicktHandler2(ClickableObject obj);
		public event ClicktHandler2 OnClick;

		public bool bAutomaticClick;
		[Tooltip("Разрешены клики перетаскиваемым итемом (не для тачскринов)")]
		public bool AllowClickByDragableItem;
		
		/// <summary>
		/// When bAutomaticClick is true, every handler is skipped and the result is true. The
		/// gamepad icon, if any, is notified whatever the result.
		/// </summary>
		public virtual bool	Click()
		{
			bool bRes = bAutomaticClick;
			
			if(OnClickBroadcast != null && !bRes)
			{
				// Every handler of an event runs; once a broadcast handler returns true, the
				// OnClick handlers are skipped.
				foreach (ClicktHandler handler in OnClickBroadcast.GetInvocationList())
					bRes = handler(this) || bRes;
			}
			if (OnClick != null && !bRes)
			{
				foreach (ClicktHandler2 handler in OnClick.GetInvocationList())
					bRes = handler(this) || bRes;
			}
			if(_gamepadIcon != null )
				_gamepadIcon.OnButtonClick();
				
			return bRes;
		}
		
		public override bool HitTest(Vector2 pos, float radius)
		{
			bool bHit = base.HitTest(pos, radius);
			
			// With InverseHitZone set, any position outside the collider counts as a hit, and a
			// position inside it counts as a miss.
			if(InverseHitZone)
			{
				bHit = !bHit;
			}
			
			return bHit;
		}
		
		protected override void ProcessZoneOver(bool bOver)
		{
			if(!bOver)
			{
				base.ProcessZoneOver(bOver);
			}
			else
			{
				// Entering uses _cursor and does not call the base method, so the inherited
				// _overCursor is ignored here, and nothing happens when _cursor is null.
				if (_cursor != null)
				{
					if(!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
					{
						SingletonMB<PlayerCursor>.Instance.SetCursor(_cursor);
					}
					else if(_cursor.GamepadIcon)
					{
						_gamepadIcon = GamepadZoneIcon.Create(_cursor.GamepadIcon, transform,new Vector3(0,0,0));
					}
				}
			}
		}
	}
}
