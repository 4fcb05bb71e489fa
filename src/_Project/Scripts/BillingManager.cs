/*
 * Sends in-app purchase requests to Amazon or Google Play. When the store reports a successful
 * payment, it credits the pending product's contents to the player and then messages the
 * requesting object. Only one request is held at a time, in static fields, and Deliver consumes
 * it, so a request is credited at most once. Prices for the current era's items are kept in
 * localValues and shown in localCurrency's format.
 */
using UnityEngine;
using System;
using DinosaurLib;

/// <summary>
/// 課金(Google Play In-app Billing / Amazon In-App Purchasing)の窓口クラスです。
/// 購入はこの端末のストア(PlatformManager.IsAmazonStore()ならAmazon)に依頼し、ストアが支払い完了を知らせたとき
/// (GoogleIABManager.consumePurchaseSucceededEvent / AmazonIAPManager.purchaseSuccessfulEvent)にだけ、
/// 依頼中の商品の中身をプレイヤーに渡してから、依頼したオブジェクトに支払い完了を知らせます。
/// 商品の中身は課金マスタ(masterPurchaseLists)の購入区分(1:コイン 2:ジュエル 3:フード)と数量です。
/// </summary>
public class BillingManager : MonoBehaviour
{
	#region 定義
	/// <summary>
	/// ストアの通貨 (LimitedDialog.DISCOUNT_IMAGE_NAMEの並び)
	/// </summary>
	public enum CurrencyType
	{
		DOLLAR,
		POUND,
		EURO,
		YEN,
		RUPEE,
		KRONA,
		OTHER,
	}

	/// <summary>
	/// Indexed by the CurrencyType ordinal, so its order must match the enum. For example, YEN with
	/// 1200 gives "¥1200", and OTHER falls back to the dollar format.
	/// </summary>
	private static readonly string[] CURRENCY_FORMAT = { "${0:0.00}", "£{0:0.00}", "€{0:0.00}", "¥{0:0}", "Rs.{0:0.00}", "{0:0.00}kr", "${0:0.00}" };
	/// <summary>1時代あたりの課金アイテム数</summary>
	private const int ERA_ITEM_NUM = 24;
	#endregion

	#region 変数
	private static BillingManager _billingManager;
	/// <summary>ストアの通貨</summary>
	public static CurrencyType localCurrency = CurrencyType.OTHER;
	/// <summary>この時代の課金アイテムのストア価格、時代の中の番号順 (id - (時代-1)*24 - 1。0はストアから価格が来ていない)</summary>
	public static float[] localValues = new float[0];

	/// <summary>購入を依頼中のプロダクトID</summary>
	public static string requestProductId;
	/// <summary>購入結果を待っているオブジェクト名</summary>
	public static string callbackObjectName;
	#endregion

	#region シングルトン
	/// <summary>
	/// 課金の窓口 (シーンに無ければ作る)
	/// </summary>
	public static BillingManager billingManager
	{
		get
		{
			if (_billingManager == null) {
				GameObject go = new GameObject("BillingManager");
				DontDestroyOnLoad(go);
				go.AddComponent<BillingManager>();
			}
			return _billingManager;
		}
	}

	void Awake()
	{
		_billingManager = this;
		// The store events are static, so each instance subscribes here and must unsubscribe in
		// OnDestroy, or a destroyed instance would still be called.
		GoogleIABManager.consumePurchaseSucceededEvent += GooglePurchaseSucceeded;
		AmazonIAPManager.purchaseSuccessfulEvent += AmazonPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
		AmazonIAPManager.purchaseFailedEvent += PurchaseFailed;
	}

	void OnDestroy()
	{
		GoogleIABManager.consumePurchaseSucceededEvent -= GooglePurchaseSucceeded;
		AmazonIAPManager.purchaseSuccessfulEvent -= AmazonPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
		AmazonIAPManager.purchaseFailedEvent -= PurchaseFailed;
		if (_billingManager == this) _billingManager = null;
	}
	#endregion

	#region 商品情報
	/// <summary>
	/// ストアの商品情報(価格・通貨)の確認を始めます。
	/// ストアが価格を返すまでは価格0・通貨OTHER(既定のドル価格で表示)のままです。
	/// </summary>
	public void StartCheckInfo()
	{
		// Resizes to 24 entries only when the length differs, so prices already stored survive a
		// repeated call.
		if (localValues.Length != ERA_ITEM_NUM) localValues = new float[ERA_ITEM_NUM];

		float[] limitedPrices = new float[LimitedTimeManager.VALUE_ID.Length];
		for (int i = 0; i < limitedPrices.Length; i++) {
			// Limited pack ids are 1-based positions in the era's list, so id 5 reads
			// localValues[4]. An id past the array gets price 0.
			int idx = LimitedTimeManager.VALUE_ID[i] - 1;
			limitedPrices[i] = (idx < localValues.Length) ? localValues[idx] : 0.0f;
		}
		LimitedTimeManager.SetPrice(limitedPrices);
	}

	/// <summary>
	/// ストア価格の表示文字列
	/// </summary>
	public static string GetLocalCurrencyText(float value)
	{
		return string.Format(CURRENCY_FORMAT[(int)localCurrency], value);
	}

	/// <summary>
	/// 期間限定パックの中身 (コイン・ジュエル・フードの数)
	/// </summary>
	public static int[] GetLimitedValueAmount(int eraId)
	{
		int[] amount = new int[LimitedTimeManager.VALUE_ID.Length];
		for (int i = 0; i < amount.Length; i++) {
			// Master ids run across eras in blocks of 24, so pack id 3 in era 2 is item 27.
			// Element i is credited by Deliver as purchase kind i+1.
			PurchaseItem item = FindItem(eraId, LimitedTimeManager.VALUE_ID[i] + (eraId - 1) * ERA_ITEM_NUM, null);
			if (item != null) amount[i] = (int)GetValueAmount(item);
		}
		return amount;
	}
	#endregion

	#region 購入
	/// <summary>
	/// ストアに購入を依頼します。支払いはストアが完了を知らせたときにだけ反映されます。
	/// </summary>
	public static void BuyRequest(string productId, string callbackObjectName)
	{
		// A new request overwrites any pending one, including one left behind by a failed
		// purchase.
		requestProductId = productId;
		BillingManager.callbackObjectName = callbackObjectName;
		DebugPlayMode.Log("BuyRequest " + productId + " from " + callbackObjectName);
		if (PlatformManager.IsAmazonStore()) {
			AmazonIAP.initiatePurchaseRequest(productId);
		} else {
			GoogleIAB.purchaseProduct(productId);
		}
	}

	void GooglePurchaseSucceeded(GooglePurchase purchase)
	{
		if (Deliver()) SendCallback("PaymentFinishCallBack", purchase);
	}

	void AmazonPurchaseSucceeded(AmazonReceipt receipt)
	{
		if (Deliver()) SendCallback("PaymentFinishCallBackFromAmazon", receipt);
	}

	/// <summary>
	/// 支払われなかった(キャンセル・失敗)ときは何も渡さない (依頼は次の依頼まで残る)
	/// </summary>
	void PurchaseFailed(string error)
	{
		Debug.Log("Purchase failed: " + error);
	}

	/// <summary>
	/// 依頼したオブジェクトに支払い完了を知らせる
	/// </summary>
	private static void SendCallback(string method, object answer)
	{
		GameObject go = GameObject.Find(callbackObjectName);
		// GameObject.Find only finds active objects by name. If none is found, or the object lacks
		// the method, the notice is dropped without error.
		if (go != null) go.SendMessage(method, answer, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// 支払いの済んだ依頼中の商品をプレイヤーに渡す (依頼が無ければfalse)
	/// </summary>
	private static bool Deliver()
	{
		PlayerData p = DApiReceiverData.playerData;
		string productId = requestProductId;
		// Cleared before anything else, so a repeated success event finds no request and delivers
		// nothing.
		requestProductId = null;
		if (productId == null || p == null) return false;

		int era = p.nowEraId;
		int limited = Array.IndexOf(LimitedDialog.LIMITED_PRODUCT_ID, productId);
		// For a limited pack, its index in LIMITED_PRODUCT_ID plus one is passed to
		// GetLimitedValueAmount. Its purchaseFlag slot at that index is set to 2, but only if the
		// array is long enough.
		if (limited >= 0) {
			int[] amount = GetLimitedValueAmount(limited + 1);
			for (int i = 0; i < amount.Length; i++) {
				AddValue(p, i + 1, era, amount[i]);
			}
			if (p.purchaseFlag != null && limited < p.purchaseFlag.Length) p.purchaseFlag[limited] = 2;
			return true;
		}
		PurchaseItem item = FindItem(era, 0, productId);
		if (item != null) {
			AddValue(p, item.buyKind, era, GetValueAmount(item));
			// Sets the era's flag to 1 only while it is still 0, so a flag of 2 is kept.
			if (p.purchaseFlag != null && era - 1 < p.purchaseFlag.Length && p.purchaseFlag[era - 1] == 0) p.purchaseFlag[era - 1] = 1;
		}
		// Returns true even when no master item matches, so the caller is still notified.
		return true;
	}

	private static void AddValue(PlayerData p, int buyKind, int era, long amount)
	{
		// Coins and foods are counted per era at index era-1, while jewels are one shared count;
		// unknown kinds add nothing.
		switch (buyKind) {
		case 1: p.statusInfo.coins[era - 1] += amount; break;
		case 2: p.statusInfo.jewels += amount; break;
		case 3: p.statusInfo.foods[era - 1] += amount; break;
		}
	}

	/// <summary>
	/// 課金アイテムの中身の数 (コイン・フードはショップの表示と同じくレベルで増える)
	/// </summary>
	private static long GetValueAmount(PurchaseItem item)
	{
		switch (item.buyKind) {
		// Coin and food amounts are scaled by ShopItem.ValueFromPlayerLv with different limits;
		// jewels and other kinds use the raw master amount.
		case 1: return ShopItem.ValueFromPlayerLv(item.amount, 100);
		case 3: return ShopItem.ValueFromPlayerLv(item.amount, ShopItem.VALUES_POW_LIMIT_ERA_1);
		default: return item.amount;
		}
	}

	private static PurchaseItem FindItem(int eraId, int id, string productId)
	{
		MasterPurchase[] lists = DApiReceiverData.masterPurchaseLists;
		// Returns null when the lists are missing, eraId is outside 1..Length, or the era entry or
		// its items are null.
		if (lists == null || eraId < 1 || eraId > lists.Length || lists[eraId - 1] == null || lists[eraId - 1].items == null) return null;
		foreach (PurchaseItem item in lists[eraId - 1].items) {
			// Matches by productId when one is given, otherwise by id, and the first match wins.
			if (item != null && (productId != null ? item.productID == productId : item.id == id)) return item;
		}
		return null;
	}
	#endregion
}
