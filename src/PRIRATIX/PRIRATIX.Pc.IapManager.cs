/*
 * Persistent singleton that owns the purchase backend: the first instance survives scene loads,
 * creates a child object carrying OpenIABEventManager and adds an AndroidIapManager, which
 * GetManager returns as IIapManager. OnPurchase forwards to the static OnPurchaseEvent.
 * CreateNotification stores a message and loads the "IapPurchase" panel, and when any scene loads,
 * the stored message is pushed into the first IapNotification found in it.
 */
using UnityEngine;

using PRIRATIX;
using Adv;

namespace PRIRATIX
{
    public class IapManager : SingletonMB<IapManager>
    {
        private static bool s_Created = false;

        public delegate void PurchaseHandler();
        public static event PurchaseHandler OnPurchaseEvent;

        public interface IIapManager
        {
            void Purchase(string item);
        }

        private IIapManager mManager = null;
        private string mMessage;

        private void Awake()
        {
            // s_Created is static, so any later copy of this object destroys itself and the first
            // instance keeps the backend it created.
            if (s_Created == false)
            {
                s_Created = true;

                DontDestroyOnLoad(gameObject);

                GameObject go = new GameObject();
                go.AddComponent<OpenIABEventManager>();
                go.transform.parent = gameObject.transform;

                mManager = gameObject.AddComponent<AndroidIapManager>();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public IIapManager GetManager()
        {
            return mManager;
        }

        void OnEnable()
        {
            SceneManager.OnSceneLoad += SceneLoadHandler;
        }

        void OnDisable()
        {
            SceneManager.OnSceneLoad -= SceneLoadHandler;
        }

        void SceneLoadHandler(RootObject scene)
        {
            IapNotification i = scene.GetComponentInChildren<IapNotification>() as IapNotification;

            if (i)
            {
                i.SetText(mMessage);
            }
        }

        public void OnPurchase()
        {
            // With no subscriber, nothing is logged or raised.
            if (OnPurchaseEvent != null)
            {
                Debug.LogError("OnPurchase event");
                OnPurchaseEvent();
            }
        }

        public void CreateNotification(string str)
        {
            // The message is kept rather than passed on because the panel's IapNotification only
            // exists once the scene loads; SceneLoadHandler delivers it when the load event fires.
            mMessage = str;
            SingletonMB<PRIRATIX.SceneManager>.Instance.LoadPanel("IapPurchase");
        }
    } // Class IapManager
} // namespace PRIRATIX
