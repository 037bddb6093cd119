// Stand-in for Unity Standard Assets' BlurOptimized image effect (not in the repo): a camera
// component that keeps the blur size the game sets; renders nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        public float blurSize = 0f;
    }
}
