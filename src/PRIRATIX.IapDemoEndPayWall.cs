/*
 * Closes the pay-wall scene this object sits in once the game is unlocked, checking on Start,
 * after each purchase event and whenever a scene named "IapPurchase" loads. Both unlock checks
 * cast the IAP manager's inner manager to AndroidIapManager and read GameUnlocked. All three paths
 * go through CloseThis, which unloads the containing scene unless its root is already closing.
 */
using UnityEngine;

public class IapDemoEndPayWall : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        if (PRIRATIX.SingletonMB<PRIRATIX.IapManager>.Instance)
        {
            if(((PRIRATIX.AndroidIapManager)PRIRATIX.SingletonMB<PRIRATIX.IapManager>.Instance.GetManager()).GameUnlocked == true)
            {
                CloseThis();
            }
        }
	}

    void CloseThis()
    {
        PRIRATIX.RootObject root = PRIRATIX.SceneManager.GetSceneRoot(transform);

        // Skipping a root already flagged as closing keeps a second trigger, such as a purchase
        // event and a scene load in a row, from unloading the scene twice.
        if (!root.bClosing)
        {
            PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.UnloadScene(PRIRATIX.SceneManager.GetSceneName(transform));
        }
    }

    void Check()
    {
        // A purchase event can arrive while no scene manager exists; in that case nothing is
        // checked or closed.
        if (PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance == null)
        {
            return;
        }

        if (PRIRATIX.SingletonMB<PRIRATIX.IapManager>.Instance)
        {
            if (((PRIRATIX.AndroidIapManager)PRIRATIX.SingletonMB<PRIRATIX.IapManager>.Instance.GetManager()).GameUnlocked == true)
            {
                CloseThis();
            }
        }
    }

    void OnEnable()
    {
        PRIRATIX.IapManager.OnPurchaseEvent += Check;
        PRIRATIX.SceneManager.OnSceneLoad += OnSceneLoad;
    }

    void OnDisable()
    {
        PRIRATIX.IapManager.OnPurchaseEvent -= Check;
        PRIRATIX.SceneManager.OnSceneLoad -= OnSceneLoad;
    }

    void OnSceneLoad(PRIRATIX.RootObject obj)
    {
        if (obj.name == "IapPurchase")
        {
            CloseThis();
        }
    }
}
