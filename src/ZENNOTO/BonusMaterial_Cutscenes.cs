/*
 * Shows the two tape objects on pages below 3 and the single left tape only on page 3, updating
 * them on each page change reported by the assigned page changer. The subscription exists only
 * between OnEnable and OnDisable.
 */
using UnityEngine;

namespace ZENNOTO {
	public class BonusMaterial_Cutscenes : MonoBehaviour
	{
		public PRIRATIX.PageChange pageChanger;
		public GameObject Scotch_left;
		public GameObject Scotch_right;
		public GameObject Scotch_leftOne;

		void OnEnable ()
		{
			if(pageChanger != null){
				pageChanger.OnPageChange += OnPageChange;
			}
		}

		void OnDisable()
		{
			if(pageChanger != null){
				pageChanger.OnPageChange -= OnPageChange;
			}
		}

        void OnPageChange(int OldPage, int NewPage)
        {
            // On pages above 3, such as page 4, all three tape objects are hidden.
            if (Scotch_left != null){
                Scotch_left.SetActive(NewPage < 3);
            }

            if (Scotch_right != null){
                Scotch_right.SetActive(NewPage < 3);
            }

            if (Scotch_leftOne != null){
                Scotch_leftOne.SetActive(NewPage == 3);
            }
        }
	
		// Use this for initialization
		void Start () {
	
		}

	}
}
