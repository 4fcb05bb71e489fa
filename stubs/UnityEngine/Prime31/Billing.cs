// Stand-in for Prime31's Google In-App Billing (GoogleIAB, GoogleIABManager, GooglePurchase) and Amazon In-App
// Purchasing (AmazonIAP, AmazonIAPManager, AmazonReceipt) plug-ins. No purchase is ever paid: a purchase asked for is
// answered unpaid (purchaseFailedEvent) before the next frame; the success events fire only when a test calls
// TestPurchaseSucceeded itself.
using System;
using UnityEngine;

public class GooglePurchase { }

public class AmazonReceipt { }

public static class GoogleIAB
{
	public static void purchaseProduct(string sku)
	{
		EngineHost.betweenFrames.Add(() => GoogleIABManager.PurchaseFailed("Not paid: " + sku));
	}
}

public class GoogleIABManager : MonoBehaviour
{
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void PurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }

	/// <summary>For tests only: reports a paid and consumed purchase.</summary>
	public static void TestPurchaseSucceeded(GooglePurchase purchase = null)
	{
		consumePurchaseSucceededEvent?.Invoke(purchase ?? new GooglePurchase());
	}
}

public static class AmazonIAP
{
	public static void initiatePurchaseRequest(string sku)
	{
		EngineHost.betweenFrames.Add(() => AmazonIAPManager.PurchaseFailed("Not paid: " + sku));
	}
}

public class AmazonIAPManager : MonoBehaviour
{
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void PurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }

	/// <summary>For tests only: reports a paid purchase.</summary>
	public static void TestPurchaseSucceeded(AmazonReceipt receipt = null)
	{
		purchaseSuccessfulEvent?.Invoke(receipt ?? new AmazonReceipt());
	}
}
