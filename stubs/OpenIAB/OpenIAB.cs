// Stand-in for OpenIAB's billing API (OnePF, Unity plug-in, not in the repo): a store we don't rebuild
// that answers unpaid. Billing is supported, the inventory owns nothing and a purchase fails with the
// user-cancelled code (-1005), unless a test fills the StandIn* members. Answers arrive one frame later
// through a live OpenIABEventManager, as the plug-in's messages do.
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode
    {
        VERIFY_SKIP,
    }

    public enum SearchStrategy
    {
        INSTALLER_THEN_BEST_FIT,
    }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames;
        public string[] availableStoreNames;
        public SearchStrategy storeSearchStrategy;
    }

    public class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Purchase
    {
        public string Sku { get; internal set; }
    }

    public class Inventory
    {
        private readonly List<string> ownedSkus;

        internal Inventory(IEnumerable<string> owned)
        {
            ownedSkus = new List<string>(owned);
        }

        public List<string> GetAllOwnedSkus()
        {
            return new List<string>(ownedSkus);
        }
    }

    public class OpenIAB
    {
        private const int UserCancelledCode = -1005;

        // Stand-in only: SKUs the store reports as owned (queryInventory). Empty unless a test fills it.
        public static List<string> StandInOwnedSkus = new List<string>();
        // Stand-in only: when a test sets it, purchaseProduct succeeds and the SKU becomes owned.
        public static bool StandInPurchasesSucceed;
        // Stand-in only: every SKU passed to purchaseProduct, in order.
        public static List<string> StandInPurchaseRequests = new List<string>();
        // Stand-in only: every SKU the app mapped for a store (mapSku), in order.
        public static List<string> StandInMappedSkus = new List<string>();

        internal static readonly Queue<System.Action> pending = new Queue<System.Action>();

        static OpenIAB()
        {
            Engine.ResetStatics += () =>
            {
                StandInOwnedSkus = new List<string>();
                StandInPurchasesSucceed = false;
                StandInPurchaseRequests = new List<string>();
                StandInMappedSkus = new List<string>();
                pending.Clear();
            };
        }

        // The stand-in store knows the app's SKUs as they are, so it only keeps the SKU it was given.
        public static void mapSku(string sku, string storeName, string storeSku)
        {
            StandInMappedSkus.Add(sku);
        }

        public static void init(Options options)
        {
            pending.Enqueue(OpenIABEventManager.RaiseBillingSupported);
        }

        public static void queryInventory()
        {
            var inventory = new Inventory(StandInOwnedSkus);
            pending.Enqueue(() => OpenIABEventManager.RaiseQueryInventorySucceeded(inventory));
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            StandInPurchaseRequests.Add(sku);
            if (StandInPurchasesSucceed)
            {
                if (!StandInOwnedSkus.Contains(sku))
                    StandInOwnedSkus.Add(sku);
                var purchase = new Purchase { Sku = sku };
                pending.Enqueue(() => OpenIABEventManager.RaisePurchaseSucceeded(purchase));
            }
            else
            {
                pending.Enqueue(() => OpenIABEventManager.RaisePurchaseFailed(UserCancelledCode, "User canceled."));
            }
        }
    }
}
