/*
 * At start, enables every UIButton on this object if the "bonus" cheat is on or at least one
 * figurine has been collected. Without a collection assigned, it only logs an error.
 */
using UnityEngine;

using PRIRATIX;

namespace ZENNOTO {
	public class ButtonFigurines : MonoBehaviour 
	{
		public Collection Figurines;

		void Start () 
		{	
			if(Figurines == null) {
				Debug.LogError("Figurines collection not selected!");
			} else {
				bool cheated = CheatsManager.Instance.GetCheatOn("bonus");

				UIButton[] buttons = GetComponents<UIButton>();

				foreach(UIButton btn in buttons) {
					btn.isEnabled = cheated || Figurines.GetAllCollectedItems().Count > 0;
				}
			}
		}
		
	}
}
