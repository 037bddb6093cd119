/*
 * Implements IapManager.IIapManager on Android through OpenIAB, using the Google store only. Start
 * maps the product id and begins billing setup; once billing is supported and the device is
 * online, the owned items are queried. The unlock flag lives in PlayerPrefs under the product id
 * key. A successful purchase, or finding the product among owned items, sets the flag and tells
 * IapManager through OnPurchase. Failures are logged, and most are also shown as localized
 * notifications.
 */
using System;
using System.Linq;
using I2.Loc;
using OnePF;
using UnityEngine;
namespace PRIRATIX
{
	public class AndroidIapManager:MonoBehaviour, IapManager.IIapManager
	{
		/// <summary>
		/// The product id is also the PlayerPrefs key for the unlock flag, so when Purchase
		/// replaces it, GameUnlocked reads a different key.
		/// </summary>
		string mSku = "com.sydatia.truefear.iap";
		private readonly string store = "Android";
		
		public void Purchase(string item)
		{
			// When offline, a network error notice is shown instead of starting the purchase.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				if (SingletonMB<IapManager>.Instance)
				{
					SingletonMB<IapManager>.Instance.CreateNotification(LocalizationManager.GetTermTranslation("Panels/ID_SYSTEMERROR_NET"));
				}
				return;
			}
			mSku = item;
			OpenIAB.purchaseProduct(item, string.Empty);
		}

		public bool initialized { get; private set; }
		
		public Inventory inventory { get; private set; }

		public bool GameUnlocked
		{
			get
			{
				// Only whether the key exists counts; the stored value is never read.
				if (PlayerPrefs.HasKey(mSku))
				{
					return true;
				}
				return false;
			}

			private set
			{
				// Setting false writes nothing, so once saved, the unlock cannot be cleared here.
				if (value)
				{
					PlayerPrefs.SetInt(mSku, 1);
					PlayerPrefs.Save();
				}
			}
		}
		
		private void OnEnable()
		{
			Debug.Log("onenable");
			OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		}

		private void OnDisable()
		{
			OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		}

		private void Start()
		{
			Debug.Log("start");
			
			// Maps the id to the same id for the Google store before init runs.
			OpenIAB.mapSku(mSku, OpenIAB_Android.STORE_GOOGLE,   mSku);
			InitStore();
		}

		
		
		private void InitStore()
		{
			initialized = false;
			// Inventory is not checked during init and verification is set to skip; the
			// owned-items query runs later from billingSupportedEvent.
			var options = new Options
			{
				checkInventoryTimeoutMs = 20000,
				discoveryTimeoutMs = 10000,
				checkInventory = false,
				verifyMode = OptionsVerifyMode.VERIFY_SKIP,
				prefferedStoreNames = new[]{OpenIAB_Android.STORE_GOOGLE },
				availableStoreNames =new[] {OpenIAB_Android.STORE_GOOGLE},
				storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT,
			};
			OpenIAB.init(options);
		}

		private void billingSupportedEvent()
		{
			Debug.Log("Billing supported on Android");
			// Billing is marked ready even when offline; the owned-items query is then skipped and
			// not retried here.
			initialized = true;
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				OpenIAB.queryInventory();
			}
		}

		private void billingNotSupportedEvent(string error)
		{
			Debug.Log(string.Format("billing not supported on android: {0}", error));

		}

		private void queryInventorySucceededEvent(Inventory inInventory)
		{
			inventory = inInventory;
			
			if (inventory != null)
			{
				var products = inventory.GetAllOwnedSkus();
				Debug.Log("sku count "+products.Count);
				foreach (var product in products)
				{
					// Each owned item that matches the product id sets the unlock and notifies
					// IapManager; other items are only logged.
					if (product == mSku)
					{
						GameUnlocked = true;
						SingletonMB<IapManager>.Instance.OnPurchase();
						Debug.Log(string.Format("sku inventory"));
					}
					else
					{
						Debug.Log(string.Format("sku notEqual"));
					}
				}
			}
		}
		
		private void queryInventoryFailedEvent(string errror)
		{
			// The billing error notice appears only when online, so an offline failure is just
			// logged.
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				if (SingletonMB<IapManager>.Instance)
				{
					SingletonMB<IapManager>.Instance.CreateNotification(LocalizationManager.GetTermTranslation("Panels/ID_SYSTEMERROR_BILLING"));
				}
			}
			
			Debug.Log(string.Format("Query inventory failed: {0}", errror));
		}

		private void consumePurchaseSucceededEvent(Purchase purchase)
		{
			Debug.Log(string.Format("successfully consumed item: {0}", purchase.Sku));
		}

		private void consumePurchaseFailedEvent(string error)
		{
			Debug.Log(string.Format("consume purchase failed item: {0}", error));
		}
		
		public void purchaseSucceededEvent(Purchase product)
		{
			Debug.Log("success "+product.Sku);
			// The unlock is set whichever item was bought, since product.Sku is not compared.
			GameUnlocked = true;
			if (SingletonMB<IapManager>.Instance)
			{
				SingletonMB<IapManager>.Instance.OnPurchase();
				SingletonMB<IapManager>.Instance.CreateNotification(LocalizationManager.GetTermTranslation("Panels/ID_THANK_PURCHASE"));
			}
			
		}
		
		private void purchaseFailedEvent(int errorCode, string error)
		{
			Debug.Log(string.Format("purchase error = {0}:{1}", errorCode, error));
			// Error code -1005 gets no notification; every other code shows a fatal error notice
			// when IapManager exists.
			if (errorCode != -1005 && SingletonMB<IapManager>.Instance)
			{
				if (SingletonMB<IapManager>.Instance)
				{
					SingletonMB<IapManager>.Instance.CreateNotification(LocalizationManager.GetTermTranslation("Panels/ID_SYSTEMERROR_FATAL"));
				}
			}
		}
	}
}
