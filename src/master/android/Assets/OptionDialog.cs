/*
 * Settings dialog that holds the option buttons. Initalize shows the player id and the logout
 * section only on a social platform, and resizes the labels a frame later. SetPlayerSettings is
 * called by each OptionButton after it saves a change. It copies notification options into the
 * player's notification data as 1 or 0, or mutes the background music. The remaining buttons open
 * the logout dialog or the Facebook page.
 */
using UnityEngine;
using System.Collections;

public class OptionDialog : Dialog
{
  const int BGM_LABEL_SIZE = 155;
  const int NOTIFICATION_LABEL_SIZE = 110;
  public GameObject logoutRoot;
  public UILabel playerId;

  public UILabel[] notificationLabel;
  public UILabel[] bgmLabel;

  public void Initalize()
  {
    SetAnchorCamera(Page_Kind.MAIN);

    // The logout section and the player id appear only when a social platform is in use.
    if (!PlatformManager.UsedSocial())
    {
      logoutRoot.SetActive(false);
    }

    if (PlatformManager.UsedSocial())
    {
      playerId.text = "YOUR ID:" + DinosaurLib.DApiReceiverData.playerData.playerNo;
    }
    else
    {
      playerId.enabled = false;
    }

    StartCoroutine(SetButtonLabelSize());
  }

  IEnumerator SetButtonLabelSize()
  {
    // Waits one frame, so the labels are resized after Initalize returns rather than during it.
    yield return 0;

    foreach (UILabel label in notificationLabel)
    {
      DinosaurDetailDialog.SetTextSize(label, NOTIFICATION_LABEL_SIZE);
    }

    foreach (UILabel label in bgmLabel)
    {
      DinosaurDetailDialog.SetTextSize(label, BGM_LABEL_SIZE);
    }
  }

  /// <summary>
  /// Reads the stored option back rather than using the on argument, storing 1 for enabled and 0
  /// for disabled.
  /// </summary>
  public void SetPlayerSettings(string settingName , bool on)
  {
    switch (settingName)
    {
      case "Gift":
        DinosaurLib.DApiReceiverData.playerData.playerNotification.gift 
          = (Option.GetOption(Option.OPTION_TYPE.GIFT_NOTIFICATION_ENABLED)?1:0);
        break;
      case "Explore":
        DinosaurLib.DApiReceiverData.playerData.playerNotification.explore 
          = (Option.GetOption(Option.OPTION_TYPE.EXPLORE_NOTIFICATION_ENABLED) ? 1 : 0);
        break;
      case "Eggs":
        DinosaurLib.DApiReceiverData.playerData.playerNotification.eggs 
          = (Option.GetOption(Option.OPTION_TYPE.EGGS_NOTIFICATION_ENABLED)? 1 : 0);
        break;
      case "Habitats":
        DinosaurLib.DApiReceiverData.playerData.playerNotification.habitats 
          = (Option.GetOption(Option.OPTION_TYPE.HABITATS_NOTIFICATION_ENABLED)? 1 : 0);
        break;
      case "Breed":
        DinosaurLib.DApiReceiverData.playerData.playerNotification.breed
          = (Option.GetOption(Option.OPTION_TYPE.BREED_NOTIFICATION_ENABLED) ? 1 : 0);
        break;
      case "Music":
       // Needs an active object named BGMObject with an AudioSource; the music is muted when the
       // option is off.
       AudioSource bgmObject = GameObject.Find("BGMObject").GetComponent<AudioSource>();
       bgmObject.mute = !Option.GetOption(Option.OPTION_TYPE.BGM_ENABLED);
       break;
      // Sound effect needs no action here; the stored option is the whole change.
      case "Sound effect":
        break;
      default:
        DebugPlayMode.LogError("Can't find Settings");
        break;
    }
  }

  void ButtonMessageReceiver(string buttonName)
  {
    switch (buttonName)
    {
      case "logout":
        MakeStartLogoutDialog();
        break;
      case "facebook":
        PlatformManager.OpenFBPage();
        break;
    }
  }

  void MakeStartLogoutDialog()
  {
    // Started on MainGUI, so the coroutine runs on that object rather than on this dialog.
    MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SetLogoutDialog());
  }
}
