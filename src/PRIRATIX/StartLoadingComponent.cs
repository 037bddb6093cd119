using UnityEngine;

namespace PRIRATIX
{
    public class StartLoadingComponent : MonoBehaviour
    {
        // Use this for initialization
        void Start ()
        {
            // Starts the steps read from the loading_android resource.
            SingletonMB<LoadingManager>.Instance.StartLoading();
        }
        
        // Update is called once per frame
        void Update ()
        {
        
        }
    }   
  
}
