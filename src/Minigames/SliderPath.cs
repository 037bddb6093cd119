/*
 * Links two SliderPoints with a DOTween path. GetDirectionToPath returns -1 when the given path is
 * listed on Point1 and 1 otherwise. Start forces the path tween to initialize so its points can be
 * read.
 */
using UnityEngine;
using DG.Tweening;

namespace Minigames
{
    public class SliderPath : MonoBehaviour
    {
        /// <summary>
        /// Стартовая точка
        /// </summary>
        [Tooltip("Стартовая точка")]
        public SliderPoint Point1;
        /// <summary>
        /// Конечная точка
        /// </summary>
        [Tooltip("Конечная точка")]
        public SliderPoint Point2;
        public DOTweenPath Path = null;

        public int GetDirectionToPath(SliderPath path)
        {
            foreach (SliderPath pth in Point1.Paths)
            {
                if (pth == path) return -1;
            }
            return 1;
        }

        void Start()
        {
            if (!Path.tween.IsInitialized()) Path.tween.ForceInit();
        }

    }
}
