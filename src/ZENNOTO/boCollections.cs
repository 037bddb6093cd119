/*
 * Holds references to three fact collections assigned in the scene; Start does nothing.
 */
using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
    public class boCollections : MonoBehaviour
    {
        public Collection Sisters_Facts;
        public Collection Mothers_Facts;
        public Collection Admissions_Facts;
        // Use this for initialization
        void Start()
        {

        }
    }
}
