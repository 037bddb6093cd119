/*
 * Marks a clickable zone with the digit Bit that mgPassword enters when the zone is clicked.
 */
using UnityEngine;

namespace Minigames {
    [RequireComponent(typeof(PRIRATIX.ClickableObject))]
    public class mgPasswordItem : MonoBehaviour{

        [Tooltip("Цифра, которая будет введена при клике на данный итем.")]
        public int Bit = 0;

        void Start() {

        }

	
	}
	
}
