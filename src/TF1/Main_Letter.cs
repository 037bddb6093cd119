/*
 * When the auto-play singleton is active and enabled, runs the continue action as soon as the
 * letter starts, so the letter closes and play moves on without input.
 */
using Adv;
using PRIRATIX;
using UnityEngine;

namespace TF1
{
    /// <summary>
    /// Скриптик на письме меню.
    /// </summary>
    public class Main_Letter : MonoBehaviour
    {
        [Tooltip ("Экшен - продолжить. При выполнении данного экшена закроется письмо и произойдет переход далее.")]
        public advActionMB ContinueAction;

        // Use this for initialization
        void Start()
        {
            // Reads the singleton's Instance directly, so this depends on an advAutoPlay existing.
            if (SingletonMB<advAutoPlay>.Instance.isActiveAndEnabled)
            {
                if (ContinueAction)
                {
                    ContinueAction.Execute();
                }
            }
                
        }
    }
}
