/*
 * Shows progress by setting the object's local x scale to the value, so 0.5 gives half width. Y
 * and z stay 1.
 */
using UnityEngine;

namespace PRIRATIX
{
    public class ProgressBase : MonoBehaviour
    {
        Transform myTransform;

        protected void Start()
        {
            // The transform is cached here, so SetProgress must not be called before Start.
            myTransform = transform;
        }

        public virtual void SetProgress(float value)
        {
            Vector3 newScale = new Vector3(value, 1.0f, 1.0f);
            myTransform.localScale = newScale;
        }
    }
}
