/*
 * Mirrors one named cheat onto a UIToggle on the same object: Start shows the manager's current
 * state, and Click writes the toggle's value back to the manager.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class CheatButton : MonoBehaviour 
	{
		public string cheat = string.Empty;

		// Use this for initialization
		void Start () 
		{
			if (cheat != string.Empty)
			{
				UIToggle toggle = gameObject.GetComponent<UIToggle>();
				if (toggle)
				{
					toggle.value = CheatsManager.Instance.GetCheatOn(cheat);
				}
			}
		}
		
        public void Click()
        {
			if (cheat != string.Empty)
			{
				UIToggle toggle = gameObject.GetComponent<UIToggle>();
				if (toggle)
				{
					CheatsManager.Instance.SetCheatOn(cheat, toggle.value);
				}
			}
        }
	}
}
