// Stand-in for the Android native plug-in's Play billing: the store answers every purchase unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchaseTemplate
{
    public string SKU, OriginalJson, Signature;
}

public class GoogleProductTemplate
{
    public string Title;
}

public class BillingResult
{
    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess => response == 0;
}

public class AndroidInventory
{
    public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
    internal readonly Dictionary<string, GoogleProductTemplate> details = new Dictionary<string, GoogleProductTemplate>();

    public bool IsProductPurchased(string sku) => Purchases.Any(p => p.SKU == sku);

    /// <summary>Only for added SKUs, once the details were read.</summary>
    public GoogleProductTemplate GetProductDetails(string sku) => details.TryGetValue(sku, out GoogleProductTemplate d) ? d : null;
}

public class AndroidInAppPurchaseManager : SA.Common.Pattern.Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionBillingSetupFinished, ActionRetrieveProducsFinished, ActionProductPurchased, ActionProductConsumed;

    static readonly List<string> products = new List<string>();
    static readonly AndroidInventory inventory = new AndroidInventory();
    static GooglePurchaseTemplate paidNext;

    public AndroidInventory Inventory => inventory;

    public void AddProduct(string sku)
    {
        if (!products.Contains(sku)) products.Add(sku);
    }

    public void LoadStore() => Answer(() => ActionBillingSetupFinished?.Invoke(new BillingResult(0, "Setup successful")));

    public void RetrieveProducDetails() => Answer(() =>
    {
        // Titles here are only the SKU, whereas Play returns each product's store listing.
        foreach (string sku in products) inventory.details[sku] = new GoogleProductTemplate { Title = sku };
        ActionRetrieveProducsFinished?.Invoke(new BillingResult(0, "Inventory refresh successful"));
    });

    /// <summary>
    /// Play shows a purchase dialog. This stub answers a frame later with no user step and counts
    /// it as paid only with a receipt from TestPayNext, used once. Otherwise it answers code 1,
    /// Play's code for a cancelled purchase.
    /// </summary>
    public void Purchase(string sku, string payload = "") => Answer(() =>
    {
        GooglePurchaseTemplate paid = paidNext;
        paidNext = null;
        if (paid == null)
        {
            ActionProductPurchased?.Invoke(new BillingResult(1, "Not paid", new GooglePurchaseTemplate { SKU = sku }));
            return;
        }
        paid.SKU = sku;
        inventory.Purchases.Add(paid);
        ActionProductPurchased?.Invoke(new BillingResult(0, "Success", paid));
    });

    public void Subscribe(string sku, string payload) => Purchase(sku, payload);

    public void Consume(string sku) => Answer(() =>
    {
        GooglePurchaseTemplate owned = inventory.Purchases.FirstOrDefault(p => p.SKU == sku);
        inventory.Purchases.Remove(owned);
        ActionProductConsumed?.Invoke(owned != null ? new BillingResult(0, "Consumed", owned) : new BillingResult(8, "Item not owned", new GooglePurchaseTemplate { SKU = sku }));
    });

    /// <summary>For a test's own call only: the store holds this purchase, as bought before.</summary>
    public static void TestOwn(string sku, string originalJson, string signature) =>
        inventory.Purchases.Add(new GooglePurchaseTemplate { SKU = sku, OriginalJson = originalJson, Signature = signature });

    /// <summary>For a test's own call only: the next purchase is answered as paid with this receipt.</summary>
    public static void TestPayNext(string originalJson, string signature) =>
        paidNext = new GooglePurchaseTemplate { OriginalJson = originalJson, Signature = signature };

    internal static void ResetStore()
    {
        ActionBillingSetupFinished = ActionRetrieveProducsFinished = ActionProductPurchased = ActionProductConsumed = null;
        products.Clear();
        inventory.Purchases.Clear();
        inventory.details.Clear();
        paidNext = null;
    }
}

public static class AndroidMessage
{
    /// <summary>The dialog, written as one log line.</summary>
    public static void Create(string title, string message, string ok = "Ok") => Debug.Log("[dialog] " + title + ": " + message);
}
