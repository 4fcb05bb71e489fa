/*
 * Drives the prologue dialog as a state machine over Phase: Initalize picks the first screen, each
 * private *Dialog method sets phase, picks the portrait sprite from MONICA, lays out buttons and
 * sets the localized text, and ButtonMessageReceiver decides the next screen from the current
 * phase and the pressed button's name. Name entry is the one step driven by Update rather than a
 * button: while phase is NAME_EDIT it polls the on-screen keyboard and moves to NAME_CONFIRM once
 * the keyboard closes. Welcome screens end by handing control back to TipsGUI and destroying this
 * object.
 */
using System;
using DinosaurLib;
using UnityEngine;

public class PrologueDialog : MonoBehaviour
{
    public enum Button
    {
        TYPE_ONE,
        TYPE_TWO
    }

    public enum ButtonKind
    {
        OK,
        YES,
        NO
    }

    public enum Phase
    {
        SDK_CONFIRM,
        NAME_EDIT,
        NAME_CONFIRM,
        WELCOME,
        SDK_ERROR,
        ACCOUNT_CHANGE,
        LOGOUT_DIALOG,
        WELCOME_CHALLENGE
    }

    public UILabel ward;
    public UILabel name;
    public Transform[] buttones;
    public UISprite monica;
    public GameObject closeButton;
    public KeyBoardController keyBoardController;

    public bool finishInit;

    public bool makeMap;

    public Phase phase;

    /// <summary>
    /// Portrait sprite per phase, indexed by (int)phase, so its order must follow the Phase enum;
    /// e.g. NAME_EDIT (1) shows the second entry.
    /// </summary>
    public readonly string[] MONICA = new string[]
    {
        "icon_dlg_monica00", "icon_dlg_monica02", "icon_dlg_monica02", "icon_dlg_monica00", "icon_dlg_monica01",
        "icon_dlg_monica03", "icon_dlg_monica03", "icon_dlg_monica00"
    };

    /// <summary>
    /// Index 0 is the lone OK button (or the challenge YES); indexes 1 and 2 are the YES and NO
    /// slots of the two-button layout.
    /// </summary>
    public static Vector3[] BUTTON_POSITION = new Vector3[]
    {
        new Vector3(42f, -220f, 0f),
        new Vector3(166f, -220f, 0f),
        new Vector3(-82f, -220f, 0f)
    };

    private const int NAME_WIDTH = 370;

    /// <summary>
    /// Runs every frame but acts only in NAME_EDIT with a live keyboard. While typing it mirrors
    /// the keyboard text to the label; once the keyboard closes it commits the name and calls
    /// CheckNameDialog, whose phase change stops this from running again.
    /// </summary>
    private void Update()
    {
        //本来ならDialogで行うべきでない
        if (phase != Phase.NAME_EDIT)
        {
            return;
        }

        if (!keyBoardController)
        {
            return;
        }

        if (keyBoardController.active)
        {
            name.text = keyBoardController.text;
            return;
        }

        // A name that NoneWardCheck rejects is replaced by a random master dinosaur name;
        // Random.Range with int bounds excludes the upper bound, so num is always a valid index.
        if (keyBoardController.NoneWardCheck())
        {
            var num = UnityEngine.Random.Range(0, DApiReceiverData.masterDinosaurNameLists.Length);
            keyBoardController.text = DApiReceiverData.masterDinosaurNameLists[num].name;
        }

        DApiReceiverData.playerData.playerName = keyBoardController.text;
        // Keeps the committed name within 370 units on the name label.
        MainSelection.SetTextSize(name, NAME_WIDTH);
        CheckNameDialog();
    }

    /// <summary>
    /// name starts hidden; only AskNameDialog shows it. Phases without a case here, LOGOUT_DIALOG
    /// and WELCOME_CHALLENGE, leave the dialog untouched.
    /// </summary>
    public void Initalize(Phase nowPhase)
    {
        name.gameObject.SetActive(false);

        switch (nowPhase)
        {
            case Phase.SDK_CONFIRM:
                SDKCheckDialog();
                return;

            case Phase.NAME_EDIT:
                AskNameDialog();
                return;

            case Phase.NAME_CONFIRM:
                CheckNameDialog();
                return;

            case Phase.WELCOME:
                WelcomeDialog();
                return;

            case Phase.SDK_ERROR:
                SDKErrorDialog();
                return;

            case Phase.ACCOUNT_CHANGE:
                AccountChangeDialog();
                return;

            default:
                return;
        }
    }

    /// <summary>
    /// buttonName is compared with the names SetButtonPostion gives the buttons (OK, YES, NO), plus
    /// CLOSE in the challenge screen. Branches that don't call another *Dialog method either
    /// destroy the dialog, quit the app or leave the phase as it was.
    /// </summary>
    private void ButtonMessageReceiver(string buttonName)
    {
        switch (phase)
        {
            case Phase.SDK_CONFIRM:
                if (buttonName == "YES")
                {
                    //Applicationのゲートを開く
                    UnityGameCenter.OpenGameCenterPage(UnityGameCenter.OPEN_PAGE.ACCOUNT);
                    Application.Quit();
                    return;
                }

                // Any name other than YES in SDK_CONFIRM goes on to name entry.
                AskNameDialog();
                return;

            case Phase.NAME_EDIT:
                break; //ここではボタン反応はしない

            case Phase.NAME_CONFIRM:
                if (buttonName == "YES")
                {
                    // The challenge welcome appears only when both challenge support and social
                    // use report true; otherwise the plain welcome is shown.
                    if (UnityGameCenter.UnityCheckChallengeSupport() && PlatformManager.UsedSocial())
                    {
                        ChallengeWelcomeDialog();
                        return;
                    }

                    WelcomeDialog();
                    return;
                }
                else if (buttonName == "NO")
                {
                    AskNameDialog();
                    return;
                }

                break;

            case Phase.WELCOME:
                if (buttonName == "OK")
                {
                    transform.root.GetComponent<TipsGUI>().ReturnFormPrologue();
                    Destroy(gameObject);
                    return;
                }

                break;

            case Phase.WELCOME_CHALLENGE:
                if (buttonName == "YES")
                {
                    if (PlatformManager.UsedSocial())
                    {
                        UnityGameCenter.SendChallengeAllFriends();
                        transform.root.GetComponent<TipsGUI>().ReturnFormPrologue();
                        Destroy(gameObject);
                        return;
                    }

                    Application.Quit();
                    return;
                }
                else if (buttonName == "CLOSE")
                {
                    transform.root.GetComponent<TipsGUI>().ReturnFormPrologue();
                    Destroy(gameObject);
                    return;
                }

                break;

            case Phase.SDK_ERROR:
                // Any button in SDK_ERROR retries the login with a null argument and keeps the
                // phase, so the error screen stays up.
                PlatformManager.FBLogin(null);
                return;

            case Phase.ACCOUNT_CHANGE:
                if (buttonName == "YES")
                {
                    transform.root.GetComponent<TipsGUI>().ReturnFromAccountChangeDialog();
                    Destroy(gameObject);
                    return;
                }

                LogoutDialog();
                return;

            case Phase.LOGOUT_DIALOG:
                FacebookAndroid.logout();
                Application.Quit();
                return;

            default:
                return;
        }
    }

    private void SDKCheckDialog()
    {
        phase = Phase.SDK_CONFIRM;
        monica.spriteName = MONICA[(int) phase];
        monica.MakePixelPerfect();
        SetButtonPostion(Button.TYPE_ONE);
        ward.text = Localization.instance.Get("SDK_CONFIRM");
    }

    private void WelcomeDialog()
    {
        phase = Phase.WELCOME;
        monica.spriteName = MONICA[(int) phase];
        monica.MakePixelPerfect();
        SetButtonPostion(Button.TYPE_ONE);
        ward.text = string.Format(Localization.instance.Get("PROLOGUE_WELCOME"),
            DApiReceiverData.playerData.playerName);
    }

    /// <summary>
    /// Lays out its buttons itself instead of calling SetButtonPostion: a YES in slot 0, the second
    /// button hidden and the close button shown, which is where the CLOSE name handled in
    /// ButtonMessageReceiver comes in.
    /// </summary>
    private void ChallengeWelcomeDialog()
    {
        phase = Phase.WELCOME_CHALLENGE;
        monica.spriteName = MONICA[(int) phase];
        monica.MakePixelPerfect();
        buttones[0].name = "YES";
        buttones[0].localPosition = BUTTON_POSITION[0];
        buttones[0].GetComponentInChildren<UILabel>().text = "YES";
        closeButton.SetActive(true);
        buttones[1].gameObject.SetActive(false);
        ward.text = string.Format(Localization.instance.Get("CHALENGE_WELCOME"),
            DApiReceiverData.playerData.playerName);
    }

    private void AskNameDialog()
    {
        phase = Phase.NAME_EDIT;
        SetButtonPostion(Button.TYPE_TWO);
        name.gameObject.SetActive(true);
        monica.spriteName = MONICA[(int) phase];
        monica.MakePixelPerfect();
        // Keeps the keyboard returned by Open so Update can poll it.
        keyBoardController = KeyBoardController.Open(true);
        ward.text = Localization.instance.Get("ASK_NAME");
    }

    private void CheckNameDialog()
    {
        phase = Phase.NAME_CONFIRM;
        SetButtonPostion(Button.TYPE_TWO);
        name.gameObject.SetActive(false);
        monica.spriteName = MONICA[(int) phase];
        monica.MakePixelPerfect();
        ward.text = string.Format(Localization.instance.Get("CHECK_NAME"),
            DApiReceiverData.playerData.playerName);
    }

    private void SDKErrorDialog()
    {
        phase = Phase.SDK_ERROR;
        name.gameObject.SetActive(false);
        monica.spriteName = MONICA[(int) phase];
        monica.MakePixelPerfect();
        SetButtonPostion(Button.TYPE_ONE);
        ward.text = string.Format(Localization.instance.Get("SDK_ERROR"), "Facebook");
    }

    private void AccountChangeDialog()
    {
        phase = Phase.ACCOUNT_CHANGE;
        name.gameObject.SetActive(false);
        monica.spriteName = MONICA[(int) phase];
        monica.MakePixelPerfect();
        SetButtonPostion(Button.TYPE_TWO);
        ward.text = string.Format(Localization.instance.Get("ACCOUNT_CHANGE"), "Facebook");
    }

    private void LogoutDialog()
    {
        phase = Phase.LOGOUT_DIALOG;
        name.gameObject.SetActive(false);
        monica.spriteName = MONICA[(int) phase];
        monica.MakePixelPerfect();
        SetButtonPostion(Button.TYPE_ONE);
        ward.text = Localization.instance.Get("LOGOUT_FACEBOOK");
    }

    /// <summary>
    /// TYPE_ONE shows a single OK at (42, -220); TYPE_TWO shows YES at (166, -220) and NO at (-82,
    /// -220). Both hide the close button. The names set here are the strings ButtonMessageReceiver
    /// matches, so renaming them changes the flow.
    /// </summary>
    private void SetButtonPostion(Button type)
    {
        if (type == Button.TYPE_ONE)
        {
            buttones[0].name = "OK";
            buttones[0].localPosition = BUTTON_POSITION[0];
            buttones[0].GetComponentInChildren<UILabel>().text = "OK";
            buttones[1].gameObject.SetActive(false);
            closeButton.SetActive(false);
            return;
        }

        buttones[0].name = "YES";
        buttones[0].localPosition = BUTTON_POSITION[1];
        buttones[0].GetComponentInChildren<UILabel>().text = "YES";
        buttones[1].gameObject.SetActive(true);
        buttones[1].name = "NO";
        buttones[1].localPosition = BUTTON_POSITION[2];
        buttones[1].GetComponentInChildren<UILabel>().text = "NO";
        closeButton.SetActive(false);
    }
}
