// Stand-in for Prime31's Google In-App Billing (GoogleIABManager, GooglePurchase) and Amazon In-App Purchasing
// (AmazonIAPManager, AmazonReceipt) plug-ins. No purchase is ever paid: the success events fire only when a test
// calls TestPurchaseSucceeded itself.
using System;
using UnityEngine;

public class GooglePurchase { }

public class AmazonReceipt { }

public class GoogleIABManager : MonoBehaviour
{
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

	/// <summary>For tests only: reports a paid and consumed purchase.</summary>
	public static void TestPurchaseSucceeded(GooglePurchase purchase = null)
	{
		consumePurchaseSucceededEvent?.Invoke(purchase ?? new GooglePurchase());
	}
}

public class AmazonIAPManager : MonoBehaviour
{
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;

	/// <summary>For tests only: reports a paid purchase.</summary>
	public static void TestPurchaseSucceeded(AmazonReceipt receipt = null)
	{
		purchaseSuccessfulEvent?.Invoke(receipt ?? new AmazonReceipt());
	}
}
