/*
 * Tags a clickable object as a rotation button carrying a direction, which defaults to 1.
 */
using UnityEngine;
using PRIRATIX;

namespace Minigames
{
	[RequireComponent(typeof(ClickableObject))]
	public class mgRotationButton : MonoBehaviour 
	{
		public int direction;

		public mgRotationButton()
		{
			direction = 1;
		}
	}
}
