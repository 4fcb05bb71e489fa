/*
 * Drives the icon for a limited offer that lasts 24 hours from when the player reached the current
 * era. The Roop coroutine recomputes the seconds left once a second, shows them as hours or
 * minutes, and destroys the icon once the offer no longer applies. Tapping the icon outside the
 * tutorial removes the pointer arrow and opens the offer dialog with the time left; Start may also
 * open it on its own. SetPrice stores the local prices the dialog reads. EnableLimitedIcon reaches
 * the icon through the static limitedTimeManager, which OnDestroy clears.
 */
using System;
using System.Collections;
using UnityEngine;

public class LimitedTimeManager : MonoBehaviour
{
  public UnityEngine.GameObject arrowObject;
  public static LimitedTimeManager limitedTimeManager;
  /// <summary>
  /// Offer window in seconds: 24 hours from the era's achieve time.
  /// </summary>
  const int LIMITEDTIME = 86400;
  const string HOUR_LABEL = "Hrs";
  const string MINUTE_LABEL = "Min";
  public UILabel timeLabel;
  public UILabel timeKindLabel;

  public static float[] localPrices = new float[3];
  public static readonly int[] VALUE_ID = new int[] { 2, 9, 18 };

  private static readonly Vector3 BUTTON_POSITION = new Vector3(15f, -200f, 0f);

  public bool otherEnabled;

  private int limitTime;

  void Awake()
  {
    Destroy(gameObject);
  }

  void Start()
  {
    // Opens the offer automatically only outside the tutorial, when the icon was not enabled
    // through EnableLimitedIcon, and after era 1.
    if (!TutorialController.InTutorialNow() && !otherEnabled && DinosaurLib.DApiReceiverData.playerData.nowEraId != 1)
    {
      MainGUI.GetMainGUI().StartCoroutine
        (
          MainGUI.GetMainGUI().SetLimitedDialog(limitTime)
        );
    }
  }

  void OnEnable()
  {
    StartCoroutine(Roop());
  }

  void OnDestroy()
  {
    limitedTimeManager = null;
  }

  IEnumerator Roop()
  {
    while (true)
    {
      // Recomputed each second so that the label and the expiry check follow the clock.
      limitTime = GetRemainingTime(LIMITEDTIME);
      if (CheckLimitedItemView())
      {
        ViewLimitedTime();
        // Until the first tutorial is finished, the shared instance's object is hidden.
        if (!CheckTutorial())
        {
          limitedTimeManager.gameObject.SetActive(false);
        }
      }
      else
      {
        Destroy(gameObject);
      }
      yield return new WaitForSeconds(1f);
    }
  }

  void SetFirstViewEra()
  {
    // A default DateTime has a binary form of 0, so an era with no recorded time is stamped with
    // the current time.
    if (DinosaurLib.DApiReceiverData.playerData.achieveEraTime[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].ToBinary() == 0)
    {
      DinosaurLib.DApiReceiverData.playerData.achieveEraTime[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1] = DinoDateTime.GetDinosaurPstTime();
    }
  }

  /// <summary>
  /// The offer is hidden once the window has passed, when the era's purchase flag is 2, or in era
  /// 3.
  /// </summary>
  bool CheckLimitedItemView()
  {
    if (limitTime < 0)
    {
      return false;
    }

    if (DinosaurLib.DApiReceiverData.playerData.purchaseFlag[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1] == 2)
    {
      return false;
    }

    if (DinosaurLib.DApiReceiverData.playerData.nowEraId == 3)
    {
      return false;
    }

    return true;
  }

  bool CheckTutorial()
  {
    return TutorialController.FinishFirstTutorial();
  }

  int GetRemainingTime(int limitedTime)
  {
    // For example, reaching the era 10 hours ago leaves 86400 - 36000 = 50400 seconds.
    int elapsedTime = (int)(DinoDateTime.GetDinosaurPstTime() - DinosaurLib.DApiReceiverData.playerData.achieveEraTime[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1]).TotalSeconds;

    return limitedTime - elapsedTime;
  }

  void ViewLimitedTime()
  {
    // Shows whole hours while at least one remains, so 50400 seconds shows 14 Hrs. Below an hour
    // it shows minutes, so 2700 seconds shows 45 Min.
    TimeSpan t = TimeSpan.FromSeconds(limitTime);
    int hour = t.Hours;

    if(hour > 0)
    {
      timeLabel.text = hour.ToString();
      timeKindLabel.text = HOUR_LABEL;
    }
    else
    {
      timeLabel.text = t.Minutes.ToString();
      timeKindLabel.text = MINUTE_LABEL;
    }
  }

  public static void SetPrice(float[] price)
  {
    localPrices = price;
  }

  void ButtonMessageReceiver(string name)
  {
    if (!TutorialController.InTutorialNow())
    {
      if (arrowObject != null)
      {
        Destroy(arrowObject);
        arrowObject = null;
      }

      StartCoroutine(MainGUI.GetMainGUI().SetLimitedDialog(limitTime));
    }
  }

  /// <summary>
  /// Marks the icon as enabled by other code, so Start skips the automatic dialog. It then
  /// reactivates the icon, which restarts the loop through OnEnable.
  /// </summary>
  public static void EnableLimitedIcon()
  {
    if (limitedTimeManager)
    {
      limitedTimeManager.otherEnabled = true;
      limitedTimeManager.gameObject.SetActive(true);
    }
  }
}
