// Stand-in for the Google in-app billing plug-in: no store is reached. It reports billing
// supported, an inventory with no purchases, and every purchase failed (unpaid); only a test's
// own call reports one as succeeded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31;

public sealed class GooglePurchase
{
    public string productId;

    public override string ToString()
    {
        return productId;
    }
}

public sealed class GoogleSkuInfo
{
    readonly string productId;

    internal GoogleSkuInfo(string productId)
    {
        this.productId = productId;
    }

    public override string ToString()
    {
        return productId;
    }
}

public static class GoogleIAB
{
    /// <summary>
    /// Billing is always reported supported here; this stub never raises billingNotSupportedEvent.
    /// </summary>
    public static void init(string publicKey)
    {
        Device.Later(() => GoogleIABManager.billingSupportedEvent?.Invoke());
    }

    /// <summary>
    /// Each sku comes back as a product holding only its id, with no price or title.
    /// </summary>
    public static void queryInventory(string[] skus)
    {
        Device.Later(() => GoogleIABManager.queryInventorySucceededEvent?.Invoke(
            new List<GooglePurchase>(), skus.Select(sku => new GoogleSkuInfo(sku)).ToList()));
    }

    /// <summary>
    /// The flag is ignored here.
    /// </summary>
    public static void setAutoVerifySignatures(bool shouldVerify)
    {
    }

    public static void purchaseProduct(string sku)
    {
        Console.WriteLine("[store] asked to buy " + sku);
        Device.Later(() => GoogleIABManager.purchaseFailedEvent?.Invoke(sku + " was not paid"));
    }
}

public static class GoogleIABManager
{
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
    public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static Action<GooglePurchase> purchaseSucceededEvent;
    public static Action<string> purchaseFailedEvent;
    public static Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static Action<string> consumePurchaseFailedEvent;

    // For tests only: the store reports that sku as paid.
    internal static void ReportPurchaseSucceeded(string sku)
    {
        Device.Later(() => purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku }));
    }
}

namespace Prime31
{
    public static class Utils
    {
        public static void logObject(object value)
        {
            Console.WriteLine(value is IEnumerable items ? "[" + string.Join(", ", items.Cast<object>()) + "]" : value);
        }
    }
}
