/*
 * Asks the player to confirm a logout. A yes checks the network, waiting for a retry from the
 * network alert if needed, then calls AccountManager.Logout. On success a finish dialog opens and
 * this one closes; otherwise a database error alert is raised and an application quit is
 * registered.
 */
using UnityEngine;

public class LogoutDialog : Dialog
{
  const string LOGOUT_FINISH_TITLE = "Finish";
  const string LOGOUT_FINISH_WORD = "Log-out process finished.\nPlease exit this game and log in with other devices after few minutes.";

  bool sendData = false;

  public void Initalize()
  {
    SetAnchorCamera(Page_Kind.MAIN);
  }

  void ButtonMessageReceiver(string buttonName)
  {
    // Once a logout starts, sendData stays set, so any further yes or no taps are ignored.
    if (!sendData)
    {
      switch (buttonName)
      {
        case "yes":
          CheckNetwork();
          break;
        case "no":
          CloseDialog();
          break;
      }
    }
  }

  void CheckNetwork()
  {
    sendData = true;
    // Subscribed before the check so that a retry from the network alert resumes the logout.
    // SendLogout unsubscribes first, so it runs once per retry.
    NetworkChecker.tryAgainEvent += SendLogout;

    if (NetworkChecker.CheckNetwork())
    {
      SendLogout();
    }
    else
    {
      NetworkChecker.AppearAlertView();
    }
  }

  void SendLogout()
  {
    NetworkChecker.tryAgainEvent -= SendLogout;
    AccountManager.logoutEvent += LogoutReceiver;
    AccountManager.Logout();
  }

  void LogoutReceiver (DinosaurLib.DApiAccessResult result)
  {
    if (result.code == 0)
    {
      MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SetLogoutFinishDialog(LOGOUT_FINISH_TITLE, LOGOUT_FINISH_WORD));
      CloseDialog();

      AccountManager.already = false;
    }
    else
    {
      TipsGUI.dbError = true;
      PlatformManager.DBErrorAlert(gameObject.name, "DBConnectionReceiver");
      AccountManager.accountManager.RegistApplicationQuit();
    }
    // Unsubscribed after either outcome, so a later logout does not call back into this closed
    // dialog.
    AccountManager.logoutEvent -= LogoutReceiver;
  }
}
