/*
 * Shows progress as the fillAmount of the UISprite on the same object instead of scaling the
 * transform.
 */
using UnityEngine;

namespace PRIRATIX
{
    [RequireComponent(typeof(UISprite))]
    public class ProgressNGUI : ProgressBase
    {
        UISprite progressSprite;

        void Start()
        {
            progressSprite = GetComponent<UISprite>();
        }

        public override void SetProgress(float value)
        {
            progressSprite.fillAmount = value;
        }
    }
}
