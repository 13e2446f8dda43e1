/*
 * Handles the single remove-ads in-app purchase through the Prime31 Google billing plugin and
 * keeps a static flag that other code reads. Awake first restores the flag from PlayerPrefs and
 * hides banners if it is set, then initialises billing. OnEnable and OnDisable attach and detach
 * the static plugin event handlers. When billing reports support, an inventory query refreshes the
 * flag from the store, and from then on PurchaseRemoveAds can start a purchase. A successful
 * purchase sets the flag, persists it and removes the banners.
 */
using Prime31;
using System.Collections.Generic;
using UnityEngine;

internal sealed class IAPManager : MonoBehaviour
{
    private const string iapAppKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    private const string skuRemoveAds = "remove_ads";

    private static IAPManager instance;
    /// <summary>
    /// SKU list passed to the inventory query; it holds only the remove-ads product.
    /// </summary>
    private static readonly string[] ProductSkus = new string[] { skuRemoveAds };
    /// <summary>
    /// Stays false until BillingSupportedEvent fires, so PurchaseRemoveAds does nothing before that
    /// or after a not-supported report.
    /// </summary>
    private static bool isBillingSupported;

    internal static bool IsRemoveAdsPurchased { get; private set; }
    /// <summary>
    /// Returns the cached instance, else one found in the scene, else a new GameObject with this
    /// component; AddComponent runs its Awake and OnEnable, which start billing.
    /// </summary>
    internal static IAPManager Instance
    {
        get
        {
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(IAPManager)) as IAPManager;

            if (instance != null)
                return instance;

            var go = new GameObject("IAPManager");
            instance = go.AddComponent<IAPManager>();

            return instance;
        }
    }

    private static void BillingSupportedEvent()
    {
        Debug.Log("billingSupportedEvent");
        isBillingSupported = true;
        // Querying inventory only after support is confirmed lets QueryInventorySucceededEvent
        // refresh the flag with the purchases the store reports.
        GoogleIAB.queryInventory(ProductSkus);
        GoogleIAB.setAutoVerifySignatures(true);
    }

    private static void BillingNotSupportedEvent(string error)
    {
        Debug.Log("billingNotSupportedEvent: " + error);
        isBillingSupported = false;
    }

    private static void QueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
        Utils.logObject(purchases);
        Utils.logObject(skus);

        foreach (GooglePurchase purchase in purchases)
        {
            IsRemoveAdsPurchased = purchase.productId == skuRemoveAds;
        }

        Debug.Log("Is remove ads purchased? " + IsRemoveAdsPurchased);
    }

    private static void QueryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
    }

    private static void PurchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
    }

    private static void PurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase);

        // Purchases of other product ids are logged but change nothing.
        if (purchase.productId == skuRemoveAds)
        {
            IsRemoveAdsPurchased = true;
            // Persisting here is what lets LoadPurchaseRemoveAds restore the purchase on the next
            // launch; the inventory path only changes the in-memory flag.
            SavePurchaseRemoveAds();
            AdmobManager.RemoveBanners();
        }
    }

    private static void PurchaseFailedEvent(string error)
    {
        Debug.Log("purchaseFailedEvent: " + error);
    }

    private static void ConsumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
    }

    private static void ConsumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }

    private void Awake()
    {
        LoadPurchaseRemoveAds();
        // The flag is loaded before init, so the stored purchase and banner removal apply even if
        // billing never reports support.
        GoogleIAB.init(iapAppKey);
    }

    private void OnEnable()
    {
        ToggleEvents(true);
    }

    private void OnDisable()
    {
        ToggleEvents(false);
    }

    private static void ToggleEvents(bool toggle)
    {
        // The removal branch mirrors the addition branch handler for handler, so OnDisable
        // detaches exactly what OnEnable attached; a handler added to one list must be added to
        // the other.
        if (toggle)
        {
            GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
        }
        else
        {
            GoogleIABManager.billingSupportedEvent -= BillingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= BillingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= PurchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedEvent;
        }
    }

    internal void PurchaseRemoveAds()
    {
        if (!isBillingSupported)
            return;

        GoogleIAB.purchaseProduct(skuRemoveAds);
    }

    private static void SavePurchaseRemoveAds()
    {
        PlayerPrefs.SetInt("purchasedRemoveAds", 1);
    }

    private void LoadPurchaseRemoveAds()
    {
        // Only a stored 1 counts as purchased; a missing key reads as 0.
        IsRemoveAdsPurchased = PlayerPrefs.GetInt("purchasedRemoveAds", 0) == 1;

        if (IsRemoveAdsPurchased)
        {
            AdmobManager.RemoveBanners();
        }
    }
}
