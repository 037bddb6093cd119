using UnityEngine;

namespace PRIRATIX
{
	/// <summary>
	/// Swipe limits read by DragableObject.CheckSwipe.
	/// </summary>
	public class GestureParams : MonoBehaviour
	{
		//-----------
		// свайп должен выполняться только за эти временные рамки
		public int SwipeTimeTreshold = 200; // ms
		// величина, при превышении которой мы считаем происходящее свайпом
        public float SwipeDistanceTreshold = 50; // pix
		
		void Start()
		{
		}
	}
}
