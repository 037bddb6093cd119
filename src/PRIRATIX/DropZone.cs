/*
 * Makes an object a drop target: it stays registered with the GestureManager while enabled.
 * OnDragDrop asks the handlers whether a dropped item is accepted and returns true when one of
 * them agrees.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class DropZone : GestureObjectBase
	{
		public delegate bool DropHandler(DragableObject obj, DropZone zone);
		public static event DropHandler OnDropBroadcast;
		public delegate bool DropHandler2(DragableObject obj, DropZone zone);
		public event DropHandler2 OnDrop;

		protected void OnEnable()
		{
			SingletonMB<GestureManager>.Instance.AddDropZone(this);
		}
		
		protected void OnDisable()
		{
			// Removal is skipped when the manager Instance evaluates false.
			if (SingletonMB<GestureManager>.Instance)
			{
				SingletonMB<GestureManager>.Instance.RemoveDropZone(this);
			}
		}
		
		public bool OnDragDrop(DragableObject item)
		{
			bool bRes = false;
			if(OnDropBroadcast != null)
			{
				// Static handlers first, every one of them; the per-zone handler runs only when
				// they all decline.
				foreach(DropHandler handler in OnDropBroadcast.GetInvocationList())
				{
					bRes = handler(item, this) || bRes;
				}
			}
			if (!bRes && OnDrop != null)
			{
				bRes = OnDrop(item, this);
			}
			return bRes;
		}
	}
}
