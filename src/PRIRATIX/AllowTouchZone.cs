using UnityEngine;

namespace PRIRATIX
{
	// Зона, в которую разрешается прикладывать палец (при смартфонном режиме OnKeyDownStay всё равно не проходит)
	public class AllowTouchZone : MonoBehaviour
	{
		/// <summary>
		/// Registers this object as a touch-permitted zone with the gesture manager.
		/// </summary>
		void OnEnable()
		{
			SingletonMB<GestureManager>.Instance.AddAllowTouchZone(this.gameObject);
		}
		
		void OnDisable()
		{
			// The gesture manager may already be gone during shutdown, so it is checked before
			// unregistering.
			if(SingletonMB<GestureManager>.Instance)
			{
				SingletonMB<GestureManager>.Instance.RemoveAllowTouchZone(this.gameObject);
			}
		}
	}
}
