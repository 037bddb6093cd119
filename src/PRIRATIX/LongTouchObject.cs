using UnityEngine;

namespace PRIRATIX
{
	/// <summary>
	/// Tracks whether a long touch is running on this object. LongTouchStart sets IsLongTouch and
	/// raises the static start event, then the per-object one. LongTouchEnd clears the flag and
	/// raises the matching end events in the same order. TouchUp clears the flag but raises no
	/// events.
	/// </summary>
	public class LongTouchObject : GestureObjectBase
	{
		protected bool IsLongTouch;
		
		public delegate void LongTouchStartHandler(LongTouchObject obj);
		public static event LongTouchStartHandler OnLongTouchStartBroadcast;
		public delegate void LongTouchStartHandler2(LongTouchObject obj);
		public event LongTouchStartHandler2 OnLongTouchStart;
		
		public delegate void LongTouchEndHandler(LongTouchObject obj);
		public static event LongTouchEndHandler OnLongTouchEndBroadcast;
		public delegate void LongTouchEndHandler2(LongTouchObject obj);
		public event LongTouchEndHandler2 OnLongTouchEnd;
		
		public virtual void LongTouchStart(Vector3 pos, Vector3 startPos)
		{
			Debug.Log ("Long touch started on "+name);
			IsLongTouch = true;
			if(OnLongTouchStartBroadcast != null)
			{
				OnLongTouchStartBroadcast(this);
			}
			if (OnLongTouchStart != null)
			{
				OnLongTouchStart(this);
			}
		}
		
		public virtual void LongTouchEnd(Vector3 pos, Vector3 startPos)
		{
			Debug.Log ("Long touch ended on "+name);
			IsLongTouch = false;
			if(OnLongTouchEndBroadcast != null)
			{
				OnLongTouchEndBroadcast(this);
			}
			if (OnLongTouchEnd != null)
			{
				OnLongTouchEnd(this);
			}
		}
		
		/// <summary>
		/// No end events are raised here, so OnLongTouchEnd subscribers are not told when a touch
		/// ends this way.
		/// </summary>
		public virtual void TouchUp(Vector3 pos, Vector3 startPos)
		{
			Debug.Log("Touch up on "+name);
			IsLongTouch = false;
		}
	}
}
