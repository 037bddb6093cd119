/*
 * Disables every AudioSource found at start, and OnClose enables every one found then. Sources
 * created in between are re-enabled too.
 */
using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
    public class Music : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            var soundsrs = FindObjectsOfType<AudioSource>();
            foreach (var soundsr in soundsrs)
            {
                soundsr.enabled = false;
            }
        }

        public void OnClose()
        {
            var soundsrs = FindObjectsOfType<AudioSource>();
            foreach (var soundsr in soundsrs)
            {
                soundsr.enabled = true;
            }
        }
    }
}
