// Stand-in for the Prime31 Google In-App Billing plug-in (GoogleIAB, GoogleIABManager, GoogleSkuInfo). There is no
// store here, so billing answers unpaid: init reports billing not supported, inventory queries, purchases and consumes
// fail. Only a caller's own CompletePurchase (a test's) raises purchaseSucceededEvent. The purchases the events carry
// are the game's own model, TorlaNex.MightAndMayhem.Client.Data.GooglePurchase.
using System;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class GoogleSkuInfo
{
}

public static class GoogleIAB
{
	internal const string NoStore = "Google Play billing is not available on this device";

	internal static bool loggingEnabled;

	public static void enableLogging(bool shouldEnable) { loggingEnabled = shouldEnable; }

	public static void init(string publicKey) { GoogleIABManager.Fail(GoogleIABManager.Failure.Billing); }

	public static void queryInventory(string[] skus) { GoogleIABManager.Fail(GoogleIABManager.Failure.QueryInventory); }

	public static void purchaseProduct(string sku, string developerPayload) { GoogleIABManager.Fail(GoogleIABManager.Failure.Purchase); }

	public static void consumeProduct(string sku) { GoogleIABManager.Fail(GoogleIABManager.Failure.Consume); }
}

public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	/// <summary>A purchase the caller itself declares complete (a test's): raises purchaseSucceededEvent with it.</summary>
	public static void CompletePurchase(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
	}

	internal enum Failure { Billing, QueryInventory, Purchase, Consume }

	internal static void Fail(Failure failure)
	{
		if (GoogleIAB.loggingEnabled) Debug.Log("GoogleIAB " + failure + ": " + GoogleIAB.NoStore);
		Action<string> handlers = failure == Failure.Billing ? billingNotSupportedEvent
			: failure == Failure.QueryInventory ? queryInventoryFailedEvent
			: failure == Failure.Purchase ? purchaseFailedEvent
			: consumePurchaseFailedEvent;
		if (handlers != null) handlers(GoogleIAB.NoStore);
	}
}
