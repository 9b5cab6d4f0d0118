using UnityEngine;


public class TestDonateNative1 : MonoBehaviour {
	public const string COINS_ITEM = "none_ads";
	public const string BONUS_TRACK = "";
	void Start () {
		AndroidInAppPurchaseManager.Instance.AddProduct (COINS_ITEM);
		AndroidInAppPurchaseManager.Instance.AddProduct (COINS_ITEM);

		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;

		// Subscribed before LoadStore so the setup result is caught.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
   
		AndroidInAppPurchaseManager.Instance.LoadStore ();
		AndroidInAppPurchaseManager.Instance.RetrieveProducDetails ();
	}

	public void Buy () {
		AndroidInAppPurchaseManager.Instance.Purchase (COINS_ITEM);
	}
	/// <summary>
	/// A successful purchase goes on to processing, a failure is shown to the player, and both are
	/// logged.
	/// </summary>
	private static void OnProductPurchased(BillingResult result) {
		if(result.isSuccess) {
			OnProcessingPurchasedProduct(result.purchase);
		}  else {
			AndroidMessage.Create("Product Purchase Failed",  result.response.ToString() + " " + result.message);
		}
		Debug.Log("Purchased Responce: "  +  result.response.ToString() + " " + result.message);
	}
	
	
	private static void OnProductConsumed(BillingResult result) {
		if(result.isSuccess) {
			// You can use this delegate for any purchased or consumed product
			// I'm using OnProcessingPurchasedProduct function, 
			// just to make code little bit more readebal
			OnProcessingPurchasedProduct(result.purchase);
		} else {
			AndroidMessage.Create("Product Purchase Failed",  result.response.ToString() + " " + result.message);
		}
		
		Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
	}
	/// <summary>
	/// COINS_ITEM is consumed right after purchase so it can be bought again.
	/// </summary>
	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
		string sku = purchase.SKU;
		if(sku != null) {
			switch(sku) {
				// here you can check all purchased products
				case COINS_ITEM:
				AndroidInAppPurchaseManager.Instance.Consume(COINS_ITEM);
				break;
				
				case BONUS_TRACK:
				break;
			}
		}
	}
	
	
	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
		
		switch(purchase.SKU) {
			// here you can check all purchased products
			case COINS_ITEM:
			break;
		}
	}

	
	/*
	 * 
	 * Billing Connection Methods
	 * 
	 * 
	 * 
	 * 
	 * 				OPTIONAL
	 *
	 * it's a good idea to subscribe for those methods if in some reason 
	 * connection to the billing service failed and you want to try again
	 */
	
	
	private static void OnBillingConnected(BillingResult result) {
		// One-shot handler: it unsubscribes on the first setup result, whatever the outcome.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		
		if(result.isSuccess) {
			//Store connection is Successful. Next we loading product and customer purchasing details
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
			// Runs only when setup succeeds. The handler then reports the inventory count once.
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
		} 
		
		AndroidMessage.Create("Connection Responce",  result.response.ToString() + " " + result.message );
		Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message );
	}
	
	private static void OnRetriveProductsFinised(BillingResult result) {
		// Unsubscribes on the first result, so later retrievals are not reported here.
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
		
		
		if(result.isSuccess) {
			AndroidMessage.Create("Success", "Billing init complete inventory contains: "  +  AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Count  +  " products");
		} else {
			AndroidMessage.Create("Connection Responce",  result.response.ToString() + " " + result.message );
		}
		
		Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message );
	}

	void Update () {
	}
}
