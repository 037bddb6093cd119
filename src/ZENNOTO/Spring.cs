/*
 * Component for one spring graphic: it caches its required BoxCollider2D in Awake so callers can
 * read its bounds for sizing.
 */
using UnityEngine;

namespace ZENNOTO
{
	[System.Serializable]
	[RequireComponent(typeof(BoxCollider2D))]
	public class Spring : MonoBehaviour
	{
		#region Public members
		public BoxCollider2D Collider { get { return _collider; } }
		#endregion

		#region Private members
		BoxCollider2D _collider = null;
		#endregion

		#region Unity functions
		void Awake()
		{
			_collider = GetComponent<BoxCollider2D>();
		}
		#endregion
	}
}
