/*
 * Every frame copies LoadingManager.progress into a ProgressBase display. The display comes from
 * the inspector field or, if that is unset, from this object.
 */
using UnityEngine;

namespace PRIRATIX
{
    public class ShowProgressComponent : MonoBehaviour
    {
        public ProgressBase progress;
        void Start()
        {
            if(progress == null)
            {
                progress = GetComponent<ProgressBase>();
            }
        }
        // Update is called once per frame
        void Update ()
        {
            if(progress != null)
            {
                progress.SetProgress(SingletonMB<LoadingManager>.Instance.progress);
            }
        }
    }
}
