/*
 * One page slot: the image and description objects the walkthrough fills.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class lorvozaWalkthroughItemPlace : MonoBehaviour {
		public GameObject ImagePlace;
		public GameObject DescriptionPlace;

		void Start () {
		}
		
		void Update () {
		}
	}
}
