/*
 * Holds four integer border values, all 0 by default, on an object that must also carry a
 * tk2dSlicedSprite. It has no behavior of its own.
 */
using UnityEngine;


namespace PRIRATIX
{
    [RequireComponent(typeof(tk2dSlicedSprite))]
    public class ZoomFrame : MonoBehaviour
    {
        public int BorderLeft = 0;
        public int BorderRight = 0;
        public int BorderTop = 0;
        public int BorderBottom = 0;

        // Use this for initialization
        void Start()
        {

        }
    }
}
