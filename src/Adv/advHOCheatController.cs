/*
 * Raises OnCheatUse on each frame the F key goes down, when any handler is subscribed.
 */
using UnityEngine;


namespace Adv
{
	public class advHOCheatController : MonoBehaviour 
	{
		public event CheatUseHandler OnCheatUse;
		public delegate void CheatUseHandler();

		void Update()
		{
			if (Input.GetKeyDown(KeyCode.F) && OnCheatUse != null)
			{
				OnCheatUse();
			}
		}
	}
}
