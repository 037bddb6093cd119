// Stand-in for OpenIAB's OpenIABEventManager (Unity plug-in, not in the repo): the component that
// turns the store's answers into static events. It delivers the stand-in store's queued answers in
// its Update; with no live manager, no answer arrives.
using System;
using OnePF;
using UnityEngine;

public class OpenIABEventManager : MonoBehaviour
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;
    public static event Action<Purchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    static OpenIABEventManager()
    {
        Engine.ResetStatics += () =>
        {
            billingSupportedEvent = null;
            billingNotSupportedEvent = null;
            queryInventorySucceededEvent = null;
            queryInventoryFailedEvent = null;
            purchaseSucceededEvent = null;
            purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null;
            consumePurchaseFailedEvent = null;
        };
    }

    private void Awake()
    {
        gameObject.name = GetType().ToString();
    }

    /// <summary>
    /// The plug-in's manager has no such loop and is called by the native store's messages. Here
    /// the count is taken first, so an answer that a handler queues during this loop waits for the
    /// next frame.
    /// </summary>
    private void Update()
    {
        int count = OpenIAB.pending.Count;
        for (int i = 0; i < count && OpenIAB.pending.Count > 0; i++)
            OpenIAB.pending.Dequeue()();
    }

    internal static void RaiseBillingSupported()
    {
        if (billingSupportedEvent != null)
            billingSupportedEvent();
    }

    internal static void RaiseQueryInventorySucceeded(Inventory inventory)
    {
        if (queryInventorySucceededEvent != null)
            queryInventorySucceededEvent(inventory);
    }

    internal static void RaisePurchaseSucceeded(Purchase purchase)
    {
        if (purchaseSucceededEvent != null)
            purchaseSucceededEvent(purchase);
    }

    internal static void RaisePurchaseFailed(int errorCode, string error)
    {
        if (purchaseFailedEvent != null)
            purchaseFailedEvent(errorCode, error);
    }
}
