/*
 * Runs Android in-app purchases as a round trip between the game server and Google Play billing.
 * PurchaseProduct checks the request, stores per-product callbacks and asks the server to start an
 * order. PurchaseStarted hands the returned token to Google Play. A Google success goes back to
 * the server for verification, and PurchaseVerified then consumes the item and fires the stored
 * completion callback. Every failure path removes both callbacks for the product and calls the
 * failed callback, so a product can be bought again.
 */
using UnityEngine;
using System.Collections.Generic;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;

public class InAppBilling : MonoBehaviour
{
    /// <summary>
    /// Set only by GoogleBillingSupported; until then PurchaseProduct rejects every request.
    /// </summary>
    private bool BillingActive = false;

    /// <summary>
    /// Guards Init so the event subscriptions and GoogleIAB.init happen at most once per process.
    /// </summary>
    private static bool BillingInitialized = false;
    public static GameObject _singletonObject;
    public static InAppBilling _singleton;
    /// <summary>
    /// Keyed by product id, so only one pending purchase per product can exist; values may be null,
    /// and every call site checks before invoking.
    /// </summary>
    public Dictionary<int, System.Action<OrderStatus>> PurchaseCompletedHandlers = new Dictionary<int, System.Action<OrderStatus>>();
    public Dictionary<int, System.Action<int>> PurchaseFailedHandlers = new Dictionary<int, System.Action<int>>();

    public InAppBilling()
    {
        // Wires Init to the game-data load, so the SKU list in GameMetadata.ShopProducts is
        // available when billing support is reported.
        GameMetadata.OnGameDataLoaded += GameMetadata_OnGameDataLoaded;
    }
	
    /// <summary>
    /// The Google purchase-failed event carries only an error string, so this id, set by
    /// PurchaseProduct, decides whose callbacks a Google failure clears.
    /// </summary>
    private static int LastActiveProductId = -1;
    private static string LastActiveOrderToken = string.Empty;

    public static void Init()
    {
        if (BillingInitialized)
            return;

        BillingInitialized = true;

        // Reading ins here creates the singleton GameObject and component if they do not exist
        // yet.
        GameOperations.OnPurchaseStarted += ins.PurchaseStarted;
        GameOperations.OnPurchaseVerified += ins.PurchaseVerified;

        try
        {
            GoogleIABManager.billingSupportedEvent += GoogleBillingSupported;
            GoogleIABManager.billingNotSupportedEvent += GoogleBillingNotSupported;
            GoogleIABManager.queryInventorySucceededEvent += GoogleQueryInventorySucceeded;
            GoogleIABManager.queryInventoryFailedEvent += GoogleQueryInventoryFailed;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += GooglePurchaseCompleteAwaitingVerification;
            GoogleIABManager.purchaseSucceededEvent += GooglePurchaseSucceeded;
            GoogleIABManager.purchaseFailedEvent += GooglePurchaseFailed;
            GoogleIABManager.consumePurchaseSucceededEvent += GoogleConsumePurchaseSucceeded;
            GoogleIABManager.consumePurchaseFailedEvent += GoogleConsumePurchaseFailed;

            string key = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

            GoogleIAB.enableLogging(true);
            GoogleIAB.init(key);
        }
	    catch (System.Exception e)
        {
            // An exception while subscribing or initialising is treated the same as Google
            // reporting no billing support, leaving BillingActive false.
            GoogleBillingNotSupported(e.Message);
	    }
	    
	}


	/// <summary>
	/// Each rejection path calls failedHandler synchronously and stores nothing; only a fully valid
	/// request registers handlers and reaches the server.
	/// </summary>
	public static void PurchaseProduct(int productId, System.Action<OrderStatus> completionHandler, System.Action<int> failedHandler)
	{
	    DisplayUtils.Log("InAppBilling.PurchaseProduct Called.");

	    if (!ins.BillingActive)
	    {
	        DisplayUtils.LogError("InAppBilling.PurchaseProduct: Billing has not yet been activated on this device.");
            iAlert.ShowAlert("Unable to make purchases.", "Billing has not yet been activated on this device.", "Okay");

            if (failedHandler != null)
                failedHandler(productId);

	        return;
	    }

	    if(!GameMetadata.ShopProducts.ContainsKey(productId))
        {
            DisplayUtils.LogError("InAppBilling.PurchaseProduct: Invalid ProductId[" + productId+ "]");

            if (failedHandler != null)
                failedHandler(productId);

            return;
        }

        ShopProduct product = GameMetadata.ShopProducts[productId];
	    // The sale window is inclusive: a product whose StartDate equals ServerTime.Now can be
	    // bought, one second past EndDate cannot.
	    if (ServerTime.Now < product.StartDate || ServerTime.Now > product.EndDate)
	    {
	        DisplayUtils.LogError("InAppBilling.PurchaseProduct: Product is no longer available.");
            iAlert.ShowAlert("Product Expired.", product.Title + " is no longer available to purchase.", "Okay");

            if (failedHandler != null)
                failedHandler(productId);
	        return;
	    }

        DisplayUtils.Log(string.Format("[Android GoogleIAB] PurchaseProduct[{0}]", productId));

		// Without this check the Dictionary.Add calls below would throw for a product that already
		// has a pending order.
		if(ins.PurchaseCompletedHandlers.ContainsKey(productId))
		{
            DisplayUtils.LogError("InAppBilling.PurchaseProduct: ProductId[" + productId + "] has not yet completed.");
            iAlert.ShowAlert("Duplicate Transaction.", product.Title + " is already awaiting purchase confirmation.", "Okay");

            if (failedHandler != null)
                failedHandler(productId);

			return;
		}

        // The wait overlay stays up until a terminal callback hides it; the Submitted path in
        // PurchaseStarted deliberately leaves it showing.
        iWait.Show("Purchasing " + product.Title);

		ins.PurchaseCompletedHandlers.Add(productId, completionHandler);
        ins.PurchaseFailedHandlers.Add(productId, failedHandler);

        // If two different products are started before Google answers, the later id is the one
        // GooglePurchaseFailed acts on.
        LastActiveProductId = productId;
		GameOperations.RequestStartPurchase(productId);
	}

    /// <summary>
    /// Asks Google for every configured SKU; the resulting inventory lists any purchases that were
    /// never consumed.
    /// </summary>
    private static void GoogleBillingSupported()
    {
        ins.BillingActive = true;

        // This is the code that will be executed when Google Play is set up.
        List<string> skus = new List<string>();
        foreach (ShopProduct product in GameMetadata.ShopProducts.Values)
        {
            skus.Add(product.SKU);
        }

        DisplayUtils.Log("[Android GoogleIAB] billingSupportedEvent -> Querying skus");
        GoogleIAB.queryInventory(skus.ToArray());
    }

    private static void GoogleBillingNotSupported(string error)
    {
        DisplayUtils.Log("[Android GoogleIAB] billingNotSupportedEvent: " + error);
    }

    private static void GoogleQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        DisplayUtils.Log(string.Format("[Android GoogleIAB] queryInventorySucceededEvent. total purchases: {0}, total skus: {1}",
            purchases.Count, skus.Count));
        string purchaseString = "Outstanding Purchases:\n";
        foreach (GooglePurchase purchase in purchases)
            purchaseString += purchase.ToString() + "\n";
        purchaseString += "\nSKUs:\n";
        foreach (GoogleSkuInfo sku in skus)
            purchaseString += sku.ToString() + "\n";
        DisplayUtils.Log(purchaseString);

        // Each outstanding purchase is sent to the server for verification, which ends in
        // PurchaseVerified and lets earlier unconsumed purchases be completed or consumed.
        foreach (GooglePurchase purchase in purchases)
        {
            GameOperations.RequestVerifyGoogleIABPurchase(purchase);
        }
    }

    private static void GoogleQueryInventoryFailed(string error)
    {
        DisplayUtils.Log("[Android GoogleIAB] queryInventoryFailedEvent: " + error);
    }


    private static void GooglePurchaseCompleteAwaitingVerification(string purchaseData, string signature)
    {
        DisplayUtils.Log("[Android GoogleIAB] purchaseCompleteAwaitingVerificationEvent.");

        iWait.Show("Verifying Purchase...");
    }

    /// <summary>
    /// Google success is not final: the server verifies the purchase and answers through
    /// PurchaseVerified.
    /// </summary>
    private static void GooglePurchaseSucceeded(GooglePurchase purchase)
    {
        DisplayUtils.Log("[Android GoogleIAB] purchaseSucceededEvent: " + purchase);
        GameOperations.RequestVerifyGoogleIABPurchase(purchase);

        iWait.Show("Contacting Google Play Billing service...");
    }

    private static void GooglePurchaseFailed(string error)
    {
        DisplayUtils.Log("[Android GoogleIAB] purchaseFailedEvent: " + error);

        // Completion callback is dropped without being called; only the failed callback runs.
        if (ins.PurchaseCompletedHandlers.ContainsKey(LastActiveProductId))
            ins.PurchaseCompletedHandlers.Remove(LastActiveProductId);

        if (ins.PurchaseFailedHandlers.ContainsKey(LastActiveProductId))
        {
            if (ins.PurchaseFailedHandlers[LastActiveProductId] != null)
                ins.PurchaseFailedHandlers[LastActiveProductId](LastActiveProductId);
            ins.PurchaseFailedHandlers.Remove(LastActiveProductId);
        }

        iWait.Hide();
    }

    private static void GoogleConsumePurchaseSucceeded(GooglePurchase purchase)
    {
        DisplayUtils.Log("[Android GoogleIAB] consumePurchaseSucceededEvent: " + purchase);
    }

    /// <summary>
    /// Hides the overlay on consume failure; a consume success only logs.
    /// </summary>
    private static void GoogleConsumePurchaseFailed(string error)
    {
        DisplayUtils.Log("[Android GoogleIAB] consumePurchaseFailedEvent: " + error);

        iWait.Hide();
    }

    /// <summary>
    /// Server reply to RequestStartPurchase; an unknown product id returns before the wait overlay
    /// is hidden.
    /// </summary>
    private void PurchaseStarted(OrderStatus orderStatus)
    {
        if (!GameMetadata.ShopProducts.ContainsKey(orderStatus.ProductID))
        {
            DisplayUtils.LogError("InAppBilling.PurchaseVerified: Invalid ProductId["+orderStatus.ProductID+"]");
            return;
        }

        LastActiveOrderToken = orderStatus.Token;
        ShopProduct product = GameMetadata.ShopProducts[orderStatus.ProductID];
        switch (orderStatus.StatusCode)
        {
            // Submitted returns early, skipping iWait.Hide, because the purchase continues in
            // Google Play with the server token attached.
            case OrderStatusCodes.Submitted:
                DisplayUtils.Log("[Android GoogleIAB] PurchaseStarted: Token received from Game Server. Calling to GoogleIAB Binding");
                GoogleIAB.purchaseProduct(product.SKU, orderStatus.Token);
                return;

            // Failed and unexpected statuses share the same cleanup: both dictionaries lose the
            // product, and the failed callback runs once if present.
            case OrderStatusCodes.Failed:
                iAlert.ShowAlert("Transaction Failed", "Unable to complete transaction at this time. Please try again later.", "Okay");

                if (ins.PurchaseCompletedHandlers.ContainsKey(orderStatus.ProductID))
                    ins.PurchaseCompletedHandlers.Remove(orderStatus.ProductID);

                if (ins.PurchaseFailedHandlers.ContainsKey(orderStatus.ProductID))
                {
                    if (ins.PurchaseFailedHandlers[orderStatus.ProductID] != null)
                        ins.PurchaseFailedHandlers[orderStatus.ProductID](orderStatus.ProductID);
                    ins.PurchaseFailedHandlers.Remove(orderStatus.ProductID);
                }
                break;

            default:
                DisplayUtils.LogError("OnPurchaseStarted sent with an unexpected order status " + orderStatus.StatusCode);
                if (ins.PurchaseCompletedHandlers.ContainsKey(orderStatus.ProductID))
                    ins.PurchaseCompletedHandlers.Remove(orderStatus.ProductID);

                if (ins.PurchaseFailedHandlers.ContainsKey(orderStatus.ProductID))
                {
                    if (ins.PurchaseFailedHandlers[orderStatus.ProductID] != null)
                        ins.PurchaseFailedHandlers[orderStatus.ProductID](orderStatus.ProductID);
                    ins.PurchaseFailedHandlers.Remove(orderStatus.ProductID);
                }
                break;
        }

        iWait.Hide();
    }



    /// <summary>
    /// Server reply to a verification request, reached both from a fresh Google purchase and from
    /// inventory recovery after billing starts.
    /// </summary>
    private void PurchaseVerified(OrderStatus orderStatus)
    {
        if (!GameMetadata.ShopProducts.ContainsKey(orderStatus.ProductID))
        {
            DisplayUtils.LogError("InAppBilling.PurchaseVerified: Invalid ProductId["+orderStatus.ProductID+"]");
            return;
        }

        ShopProduct product = GameMetadata.ShopProducts[orderStatus.ProductID];
        DisplayUtils.Log("[Android GoogleIAB] PurchaseVerified: Name[" + product.Title + "]  Price[" + product.Price + "]   Value[" + product.Value + "]");

        switch (orderStatus.StatusCode)
        {
            // Only this status reports analytics and calls the completion callback; for a
            // recovered purchase with no registered handler, just the consume and analytics run.
            case OrderStatusCodes.Verified:
                ApmetrixCustom.startTimer("Last_InAppPurchase");
                ApmetrixCustom.stopTimer("Time_Until_First_InAppPurchase");
                // Revenue here uses SpecialPrice when the product is on special, while the upload
                // below always sends the base Price.
                ApmetrixCustom.inApPurchase(1, product.Title, "Google - Android", (product.IsOnSpecial ? product.SpecialPrice : product.Price), "0", "0");

                // Consuming lets the same SKU be bought again; the callback below runs without
                // waiting for the consume result.
                GoogleIAB.consumeProduct(product.SKU);

                // Fiksu requested Purchase event
                DisplayUtils.Log("Fiksu Purchase Event fired: UTC " + ServerTime.Now.ToLongDateString() + ", " + ServerTime.Now.ToLongTimeString());
                Fiksu.UploadPurchase(Fiksu.FiksuPurchaseEvent.EVENT1, (double)product.Price, "USD");

                if (PurchaseCompletedHandlers.ContainsKey(product.ProductID))
                {
                    if (PurchaseCompletedHandlers[product.ProductID] != null)
                        PurchaseCompletedHandlers[product.ProductID](orderStatus);
                    PurchaseCompletedHandlers.Remove(product.ProductID);
                }

                // Failed callback is removed without being called, so the product leaves both
                // dictionaries and can be purchased again.
                if (PurchaseFailedHandlers.ContainsKey(product.ProductID))
                {
                    PurchaseFailedHandlers.Remove(product.ProductID);
                }
                break;

            // The server already granted this order, so the client only consumes the SKU; no
            // callbacks run and any stored ones are left in place.
            case OrderStatusCodes.VerifiedAndConsumed:
                GoogleIAB.consumeProduct(product.SKU);
                break;

            case OrderStatusCodes.Failed:
                iAlert.ShowAlert("Transaction Failed", "Unable to complete transaction at this time. Please try again later.", "Okay");

                if (ins.PurchaseCompletedHandlers.ContainsKey(orderStatus.ProductID))
                    ins.PurchaseCompletedHandlers.Remove(orderStatus.ProductID);

                if (ins.PurchaseFailedHandlers.ContainsKey(orderStatus.ProductID))
                {
                    if (ins.PurchaseFailedHandlers[orderStatus.ProductID] != null)
                        ins.PurchaseFailedHandlers[orderStatus.ProductID](orderStatus.ProductID);
                    ins.PurchaseFailedHandlers.Remove(orderStatus.ProductID);
                }
                break;

            default:
                DisplayUtils.LogError("OnPurchaseStarted sent with an unexpected order status " + orderStatus.StatusCode);
                if (ins.PurchaseCompletedHandlers.ContainsKey(orderStatus.ProductID))
                    ins.PurchaseCompletedHandlers.Remove(orderStatus.ProductID);

                if (ins.PurchaseFailedHandlers.ContainsKey(orderStatus.ProductID))
                {
                    if (ins.PurchaseFailedHandlers[orderStatus.ProductID] != null)
                        ins.PurchaseFailedHandlers[orderStatus.ProductID](orderStatus.ProductID);
                    ins.PurchaseFailedHandlers.Remove(orderStatus.ProductID);
                }
                break;
        }

        // Every status reaches this line, so the overlay shown by PurchaseProduct or the Google
        // events is hidden here.
        iWait.Hide();
    }

    /// <summary>
    /// Lazily finds a GameObject named InAppBilling or creates one, then gets or adds this
    /// component; both are cached in the static fields.
    /// </summary>
    public static InAppBilling ins
	{
		get{
			// Unity's overloaded null comparison is also true for a destroyed object, so a
			// destroyed singleton is found or rebuilt on the next access.
			if(_singletonObject == null)
			{
				_singletonObject = GameObject.Find("InAppBilling");
				if(_singletonObject == null)
					_singletonObject = new GameObject("InAppBilling");
				
			}
			if(_singleton == null)
			{
				_singleton = _singletonObject.GetComponent<InAppBilling>();
				if(_singleton == null)
					_singleton = _singletonObject.AddComponent<InAppBilling>();
			}
			return _singleton;
		}
	}

    /// <summary>
    /// Fired when game data loads; Init's own flag makes any repeated call a no-op.
    /// </summary>
    public static void GameMetadata_OnGameDataLoaded()
    {
        if (!BillingInitialized)
            Init();
    }

}
