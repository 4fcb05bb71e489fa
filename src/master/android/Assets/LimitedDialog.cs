/*
 * Shows a time-limited purchase offer for the player's current era. Initalize stores the remaining
 * seconds and the opening time, fills three value labels, three price labels and a total, and
 * picks the discount badge for the local currency. The Roop coroutine, started in OnEnable,
 * refreshes the countdown every half second. When the countdown reaches zero, the buy button is
 * dimmed and its collider disabled. A button press requests the era's product from BillingManager,
 * and PaymentFinishCallBack closes the dialog.
 */
using System;
using System.Collections;
using UnityEngine;

public class LimitedDialog : Dialog
{
  /// <summary>
  /// Indexed by the integer value of BillingManager.localCurrency, so its order must follow that
  /// enum; OTHER falls back to the first entry.
  /// </summary>
  public static readonly string[] DISCOUNT_IMAGE_NAME =
    new string[] { "icon_lmt_Dollartier2", "icon_lmt_Poundtier2", "icon_lmt_Eurotier2", "icon_lmt_Yentier2", "icon_lmt_Rupeetier2", "icon_lmt_Krtier2"};

  /// <summary>
  /// Indexed by nowEraId minus 1: era 1 buys the first product, so only eras 1 to 3 are valid.
  /// </summary>
  public static readonly string[] LIMITED_PRODUCT_ID =
    new string[] { "jura_limited_era1", "jura_limited_era2", "jura_limited_era3" };

  int remainingTime;
  DateTime openTime;
  public UILabel[] priceLabeles;
  public UILabel[] valueLabeles;
  public UILabel totalPriceLabel;
  public UISprite DiscountImage;
  public UILabel countLabel;
  public GameObject buyButton;

  /// <summary>
  /// Fallback prices used when the local currency is OTHER; their sum, 4.97, is shown as the total.
  /// </summary>
  public float[] DEFAULT_PRICE = new float[] { 1.99f, 0.99f, 1.99f };

  /// <summary>
  /// Starts the half-second countdown each time the dialog becomes active; Unity stops the
  /// coroutine when the object is disabled.
  /// </summary>
  void OnEnable()
  {
    StartCoroutine(Roop());
  }

  void OnDisable()
  {
  }

  public void Initalize(int remainingTime)
  {
    this.remainingTime = remainingTime;
    // The remaining time counts from this moment, so CountDown subtracts the time elapsed since
    // the dialog opened.
    openTime = DinoDateTime.GetDinosaurPstTime();
    
    CountDown();

    SetValueAmount(BillingManager.GetLimitedValueAmount(DinosaurLib.DApiReceiverData.playerData.nowEraId));

    SetAnchorCamera(Page_Kind.MAIN);

    SetLocalInfo();

    DebugPlayMode.Log(GameObject.Find("limited"));
  }

  public void ButtonMessageReceiver(string buttonName)
  {
    BillingManager.BuyRequest(LIMITED_PRODUCT_ID[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1], gameObject.name);
  }

  IEnumerator Roop()
  {
    while (true)
    {
      yield return new WaitForSeconds(0.5f);

      CountDown();
    }
  }

  void CountDown()
  {
    // For example, remainingTime 3600 with 90 seconds elapsed gives a span of 3510 seconds,
    // displayed as 00:58:30.
    int elapsedSeconds = (int)(DinoDateTime.GetDinosaurPstTime() - openTime).TotalSeconds;

    TimeSpan span = new TimeSpan(0, 0, remainingTime - elapsedSeconds);

    if (span.TotalSeconds > 0)
    {
      countLabel.text = span.ToString();
    }
    else
    {
      countLabel.text = TimeSpan.FromSeconds(0).ToString();

      // Checking the collider first means the dim-and-disable step runs once, not on every tick
      // after expiry.
      if (buyButton.collider.enabled)
      {
        buyButton.SendMessage("ChangeColor", true);
        buyButton.collider.enabled = false;
      }
    }
  }

  void SetPriceAmount(float[] amount)
  {
    // For OTHER, the passed prices are ignored: the defaults are converted to text, and the labels
    // are fitted to 125.
    if (BillingManager.localCurrency == BillingManager.CurrencyType.OTHER)
    {
      int idx = 0;
      priceLabeles[idx].text = BillingManager.GetLocalCurrencyText(DEFAULT_PRICE[idx]);
      idx = 1;
      priceLabeles[idx].text = BillingManager.GetLocalCurrencyText(DEFAULT_PRICE[idx]);
      idx = 2;
      priceLabeles[idx].text = BillingManager.GetLocalCurrencyText(DEFAULT_PRICE[idx]);

      DinosaurDetailDialog.SetTextSize(priceLabeles[0], 125);
      DinosaurDetailDialog.SetTextSize(priceLabeles[1], 125);
      DinosaurDetailDialog.SetTextSize(priceLabeles[2], 125);
      totalPriceLabel.text = BillingManager.GetLocalCurrencyText(DEFAULT_PRICE[0] + DEFAULT_PRICE[1] +  DEFAULT_PRICE[2]);
      DinosaurDetailDialog.SetTextSize(totalPriceLabel, 125);
    }
    else
    {
      int idx = 0;
      priceLabeles[idx].text = BillingManager.GetLocalCurrencyText(amount[idx]);
      idx = 1;
      priceLabeles[idx].text = BillingManager.GetLocalCurrencyText(amount[idx]);
      idx = 2;
      priceLabeles[idx].text = BillingManager.GetLocalCurrencyText(amount[idx]);
      // Expects at least three local prices, as stored through LimitedTimeManager.SetPrice.
      totalPriceLabel.text = BillingManager.GetLocalCurrencyText(amount[0] + amount[1] + amount[2]);
    }
  }

  void SetValueAmount(int[] amount)
  {
    int idx = 0;
    // The format groups thousands, so 12000 becomes 12,000.
    valueLabeles[idx].text = string.Format("{0:#,0}", amount[idx]);
    idx = 1;
    valueLabeles[idx].text = string.Format("{0:#,0}", amount[idx]);
    idx = 2;
    valueLabeles[idx].text = string.Format("{0:#,0}", amount[idx]);
  }

  void SetLocalInfo()
  {
    float[] localPrices = LimitedTimeManager.localPrices;

    SetCurrency();
    SetPriceAmount(localPrices);
  }

  void SetCurrency()
  {
    if (BillingManager.localCurrency != BillingManager.CurrencyType.OTHER)
    {
      DiscountImage.spriteName = DISCOUNT_IMAGE_NAME[(int)BillingManager.localCurrency];
    }
    else
    {
      DiscountImage.spriteName = DISCOUNT_IMAGE_NAME[0];
    }
  }

  public void PaymentFinishCallBack()
  {
    CloseDialog();
  }
}
