/*
 * Runs the account session on one persistent object: it logs in, logs out, uploads player data and
 * registers accounts against the game server, and checks the app and master-data versions on
 * resume. Init creates one authentication or access component per request kind, each tied to its
 * own receiver method below, so each result returns to a dedicated handler. Static wrappers
 * forward to the single stored instance, so Init must have run first. The already flag links the
 * steps: LoginReceiver sets it, SendLogout works only while it is set, and CheckResume logs in
 * again only if it was set. Failed server responses mark a database error and close the app on the
 * next alert button.
 */
using UnityEngine;
using System;
using System.Collections;
using DinosaurLib;

public class AccountManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key holding the social account ID that was last used on this device.
    /// </summary>
    public const string USED_GAMECENTER_ID = "USED_GAMECENTER_ID";

    public delegate void LoginEvent(GameAuthentication.DinosaurApiAuthenticationResult result);
    /// <summary>
    /// Each event starts with an empty handler, so it can be raised without a null check even when
    /// nothing has subscribed.
    /// </summary>
    public static event LoginEvent loginEvent = (result) => { };
    public delegate void LogoutEvent(DApiAccessResult result);
    public static event LogoutEvent logoutEvent = (result) => { };
    public delegate void ReturnTips();
    public static event ReturnTips returnTips = () => { };

    public static AccountManager accountManager;
    private static GameAuthentication loginAuthentication;
    private static GameAuthentication gameCenterCheck;
    private static GameAuthentication logoutAuthentication;
    private static DApiAccess dApiAccess;
    private static DApiAccess verApiAccess;
    private static DApiAccess infoApiACcess;
    public static DinosaurApiVersion apiVersion = null;

    /// <summary>
    /// Set once a login succeeds. It gates SendLogout, and CheckResume clears it before logging in
    /// again.
    /// </summary>
    public static bool already = false;

    //API内に保持しているマスターデータのバージョン
    public static int deviceMasterVer = 0;

	public static void Login()
	{
		accountManager.SendLogin();
	}

    public static void Logout()
    {
        accountManager.SendLogout();
    }

    public static void SendPlayerData()
    {
        accountManager.SendTransactionData();
    }

    public static void RegistAccountId()
    {
        accountManager.SendRegisterAccountId();
    }

    public static void FirstPlayRegister()
    {
        accountManager.SendFirstPlayRegister();
    }

    /// <summary>
    /// When social login is off, the stored ID is cleared, so StorageGameCenterAccountCheck can
    /// match a device that has no social ID.
    /// </summary>
    public static void SetGameCenterAccount()
    {
        if (PlatformManager.UsedSocial())
        {
            PlayerPrefs.SetString(USED_GAMECENTER_ID, PlatformManager.GetSocialID());
        }
        else
        {
            PlayerPrefs.SetString(USED_GAMECENTER_ID, null);
        }
    }

    /// <summary>
    /// Returns whether the current social ID matches the one saved by SetGameCenterAccount. For
    /// example, no social ID and nothing stored gives true, and a stored "a" with a current "a"
    /// gives true, but a stored "a" with a current "b" gives false.
    /// </summary>
    public static bool StorageGameCenterAccountCheck()
    {
        string gameCenterID = PlatformManager.GetSocialID();
        string storageID = PlayerPrefs.GetString(USED_GAMECENTER_ID);
        
        // Handles the no-social-account case on its own, because a null ID would never equal the
        // empty string PlayerPrefs returns.
        if (gameCenterID == null && storageID.Length == 0)
        {
            DebugPlayMode.Log("sameCheck=" + true + "\nGameCenterId=" + gameCenterID + "\nStorageId=" + storageID);
            return true;
        }

        bool sameCheck = gameCenterID == storageID;

        DebugPlayMode.Log("sameCheck=" + sameCheck + "\nGameCenterId=" + gameCenterID + "\nStorageId=" + storageID);

        return sameCheck;
    }

    /// <summary>
    /// Raises returnTips and then ends the loading state. Every path that gives up on login or
    /// resume goes through here.
    /// </summary>
    public static void ActionReturnTips()
    {
        returnTips();
        PlatformManager.FinishLoading();
    }

    void Start()
    {
        Init();
    }

    void OnApplicationPause(bool isPause)
    {
        // On pause, a named player is logged out, and the app closes if a database error has been
        // flagged.
        if (isPause)
        {
            if (DApiReceiverData.playerData.playerName != null)
            {
                SendLogout();

                if (TipsGUI.dbError)
                {
                    Application.Quit();
                }
            }

            if (TipsGUI.dbError)
            {
                Application.Quit();
            }
        }
        else
        {
            // On resume, the version and account checks rerun as a coroutine so they can wait on
            // the server.
            StartCoroutine(CheckResume());
        }
    }

    void OnApplicationQuit()
    {
        if (DApiReceiverData.playerData.playerName != null)
        {
            SendLogout();
        }
    }

    private void Init()
    {
        // Only the first instance registers itself and builds the components. Any later copy
        // destroys its own game object, so the static fields always refer to one object.
        if (!accountManager)
        {
			
            accountManager = gameObject.GetComponent<AccountManager>();

            loginAuthentication = gameObject.AddComponent<GameAuthentication>();
            loginAuthentication.SetSendMsg(gameObject, "LoginReceiver");
            gameCenterCheck = gameObject.AddComponent<GameAuthentication>();
            gameCenterCheck.SetSendMsg(gameObject, "GameCenterCheckReceiver");
            logoutAuthentication = gameObject.AddComponent<GameAuthentication>();
            logoutAuthentication.SetSendMsg(gameObject, "LogoutReceiver");
            dApiAccess = gameObject.AddComponent<DApiAccess>();
            dApiAccess.SetSendMsg(gameObject, "dataSendReceiver");
            verApiAccess = gameObject.AddComponent<DApiAccess>();
            verApiAccess.SetSendMsg(gameObject, "GetApiVersionReceiver");
            infoApiACcess = gameObject.AddComponent<DApiAccess>();
            infoApiACcess.SetSendMsg(gameObject, "GetInfoReceiver");
            string countryCode = PlatformManager.GetLocalCountryCode();
            // The UI language is Japanese only for the country code "JP", and English for every
            // other code.
            Localization.instance.currentLanguage = (countryCode == "JP") ? "Japanese" : "English";
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

	/// <summary>
	/// Resume sequence: wait for the social layer, then check the network, fetch the API version,
	/// compare versions, fetch announcements, and check the account. Any failed check forces the
	/// PLAYER kind and returns to tips instead of logging in.
	/// </summary>
	private IEnumerator CheckResume()
    {
        while (!PlatformManager.SocialReady())
        {
            yield return 0;
        }

        if (!NetworkChecker.CheckNetwork())
        {
            NetworkChecker.AppearAlertView();
            CurrentPlayer.playerKind = CurrentPlayer.PlayerKind.PLAYER;
            ActionReturnTips();
            yield break;
        }
        
        // The version is cleared first so the loop below waits for the value that
        // GetApiVersionReceiver sets from this request.
        apiVersion = null;
        yield return StartCoroutine(verApiAccess.GetDinosaurApiVersion());
        while (apiVersion == null)
        {
            yield return 0;
        }
        if (TipsGUI.UpperVersion(apiVersion.forceDlVersion, PlatformManager.GetAppVersion()))
        {
            CurrentPlayer.playerKind = CurrentPlayer.PlayerKind.PLAYER;
            ActionReturnTips();
            yield break;
        }

        // The first resume takes the server's master-data version as the device version. Later
        // resumes stop here if the server has moved ahead. For example, a device at 3 and a server
        // at 4 returns to tips.
        if (deviceMasterVer == 0)
        {
            deviceMasterVer = apiVersion.masterDataVersion;
        }

        if (deviceMasterVer < apiVersion.masterDataVersion)
        {
            CurrentPlayer.playerKind = CurrentPlayer.PlayerKind.PLAYER;
            ActionReturnTips();
            yield break;
        }

        if (PlatformManager.UsedSocial())
        {
            UnityGameCenter.InitFriendsJson();
        }
        StartCoroutine(infoApiACcess.GetMasterAnnouncement());

        if (StorageGameCenterAccountCheck())
        {
            // Login is repeated only if a session was active before the pause. The flag is cleared
            // first so LoginReceiver sets it again on success.
            if (already)
            {
                already = false;
                SendLogin();
            }
        }
        else
        {
            CurrentPlayer.playerKind = CurrentPlayer.PlayerKind.PLAYER;
            ActionReturnTips();
        }
    }

    private void SendLogin()
    {
        // With social login, the account is first checked through gameCenterCheck, whose result
        // goes to GameCenterCheckReceiver. Without it, the device UIID is authenticated directly.
        if (PlatformManager.UsedSocial())
        {
            StartCoroutine(gameCenterCheck.AuthenticationPlayerId(PlatformManager.GetSocialID(), PlatformManager.GetUIID(), true));
        }
        else
        {
            StartCoroutine(loginAuthentication.AuthenticationUIID(PlatformManager.GetUIID()));
        }
    }

    private void SendLogout()
    {
        // The order matters: effect data and local storage are saved and the player data is
        // uploaded before the logout request is sent.
        if (already)
        {
            DinoStorageDataAccess.EffectMeasureDataSaveToDevice();
            DebugPlayMode.Log("Effect Measure Save");
            SaveStorage();
            SendTransactionData();
            StartCoroutine(logoutAuthentication.Logout(DApiReceiverData.playerData.playerNo, PlatformManager.GetUIID()));
        }
    }

    /// <summary>
    /// Saves local storage only for a PLAYER-kind user, only when no transaction data load is in
    /// progress, and only when a player number has been assigned (not 0).
    /// </summary>
    private static void SaveStorage()
    {
        if (CurrentPlayer.IsPlayer())
        {
            if (!TipsGUI.transactionDataLoad)
            {
                if (DApiReceiverData.playerData.playerNo != 0)
                {
                    DinoDateTime.SetLastPlayTime(DApiReceiverData.playerData.nowEraId);
                    DinoStorageDataAccess.DinosaurPlayerStatusDataSaveToDevice();
                    DinoStorageDataAccess.DinosaurMapDataSaveToDevice(DApiReceiverData.playerData.nowEraId);
                    PlayerPrefs.Save();
                }
            }
        }
    }

    /// <summary>
    /// Bundles every player-data list from DApiReceiverData into one request. Its result goes to
    /// dataSendReceiver, which does nothing with it.
    /// </summary>
    private void SendTransactionData()
    {
        if (CurrentPlayer.IsPlayer())
        {
            if (!TipsGUI.transactionDataLoad)
            {
                SendPlayerData sendData = new SendPlayerData();
                sendData.Init(DApiReceiverData.playerData, DApiReceiverData.dinosaurDatas, DApiReceiverData.habitatDataLists, DApiReceiverData.decorationDataLists, DApiReceiverData.nestDataLists, DApiReceiverData.labDataLists, DApiReceiverData.exploreCampDataLists, DApiReceiverData.foodHouseDataLists, DApiReceiverData.obstacleDataLists, DApiReceiverData.coinPotDataLists, DApiReceiverData.jewelMineDataLists,DApiReceiverData.storageDataLists,DApiReceiverData.summonerObjectDataLists);
                DebugPlayMode.Log("MakeSendData");
                StartCoroutine(dApiAccess.SetPlayerData(DApiReceiverData.playerData.playerNo, DApiReceiverData.playerData.nowEraId, sendData));
            }
        }
    }

    private void SendRegisterAccountId()
    {
        // Both requests are started together on loginAuthentication and are not awaited, so the
        // order in which they finish is not controlled here.
        StartCoroutine(loginAuthentication.AuthenticationPlayerId(PlatformManager.GetSocialID(), PlatformManager.GetUIID(), DApiReceiverData.playerData.playerName, true, false));
        StartCoroutine(loginAuthentication.DelDuplePlayerInfo(PlatformManager.GetSocialID(), PlatformManager.GetUIID()));
    }

    private void SendFirstPlayRegister()
    {
        DebugPlayMode.Log(String.Format("GameCenterPlay = {0}, PlayerName = {1}, UIID = {2}, GameCenterId = {3}", PlatformManager.UsedSocial(), DApiReceiverData.playerData.playerName, PlatformManager.GetUIID(), PlatformManager.GetSocialID()));
        if (PlatformManager.UsedSocial())
        {
            StartCoroutine(loginAuthentication.AuthenticationPlayerId(PlatformManager.GetSocialID(), PlatformManager.GetUIID(), DApiReceiverData.playerData.playerName, true, true));
        }
        else
        {
            StartCoroutine(loginAuthentication.AuthenticationUIID(PlatformManager.GetUIID(), DApiReceiverData.playerData.playerName, true));
        }
    }

    private void DBConnectionReceiver()
    {
        DebugPlayMode.LogError("DBError ApplicationQuit");
        Application.Quit();
    }

    /// <summary>
    /// On success, a login on another device or inactive account data shows an alert and closes the
    /// app on button press. Any other status continues with loginAuthentication, whose result
    /// arrives in LoginReceiver.
    /// </summary>
    private void GameCenterCheckReceiver(GameAuthentication.DinosaurApiAuthenticationResult result)
    {
        if ((int)result.msg.code == 0)
        {
            if (result.status == GameAuthentication.LOGIN_STATUS_ALREADY_OTHER_DEVICE)
            {
                // The alert calls back OtherDevicePlayingOK, which retries the login.
                // RegistApplicationQuit still closes the app on a button press.
                PlatformManager.OtherDeviceLoginAlert(gameObject.name, "OtherDevicePlayingOK");
                RegistApplicationQuit();
            }
            else if (result.status == GameAuthentication.LOGIN_STATUS_OTHER_DATA_NON_ACTIVE)
            {
                PlatformManager.WaitAlert();
                RegistApplicationQuit();
            }
            else
            {
                StartCoroutine(loginAuthentication.AuthenticationPlayerId(PlatformManager.GetSocialID(), PlatformManager.GetUIID(), false));
            }
        }
        else
        {
            TipsGUI.dbError = true;
            PlatformManager.DBErrorAlert(gameObject.name, "DBConnectionReceiver");
            RegistApplicationQuit();
            ActionReturnTips();
        }
    }

    private void LoginReceiver(GameAuthentication.DinosaurApiAuthenticationResult result)
    {
        if ((int)result.msg.code == 0)
        {
            // When active account data exists elsewhere, its player number is stored and the
            // transfer progress is set to 5. Unless a transaction data load is under way, the
            // login stops here and already stays false.
            if (result.status == GameAuthentication.LOGIN_STATUS_OTHER_DATA_ACTIVE)
            {
                PlayerPrefs.SetInt("TRANSFER_PLAYER_NO", result.dinosaurApiId);
                PlayerPrefs.SetInt("TRANSFER_PROGRESS", 5);
                CurrentPlayer.playerKind = CurrentPlayer.PlayerKind.PLAYER;
                if (!TipsGUI.transactionDataLoad)
                {
                    ActionReturnTips();
                    return;
                }
            }

            already = true;
            loginEvent(result);
            // Asks for a gift check when today's check has not happened or a notification is
            // pending, but never while a check is already running.
            if (!GiftManager.isGiftCheckedToday || GiftManager.NotificationCheck())
            {
                if (!GiftManager.CHECKING_GIFT_NOW)
                {
                    GiftManager.GetGiftManager().CheckGiftNow();
                }
            }
        }
        else
        {
            TipsGUI.dbError = true;
            PlatformManager.DBErrorAlert(gameObject.name, "DBConnectionReceiver");
            RegistApplicationQuit();
            ActionReturnTips();
        }
    }

    private void LogoutReceiver(DApiAccessResult result)
    {
        if ((int)result.code == 0)
        {
            // Only a successful logout clears and saves the effect-measure data. logoutEvent is
            // raised either way.
            EffectMeasureData.dinosaurClear(DApiReceiverData.dinosaurMasters.Length);
            DinoStorageDataAccess.EffectMeasureDataSaveToDevice();
        }
        logoutEvent(result);
    }

    private void GetApiVersionReceiver(DApiAccessResult result)
    {
        if ((int)result.code == 0)
        {
            // Setting this ends the waiting loop in CheckResume.
            apiVersion = result.apiObjData as DinosaurApiVersion;
        }
        else
        {
            TipsGUI.dbError = true;
            PlatformManager.DBErrorAlert(gameObject.name, "DBConnectionReceiver");
            RegistApplicationQuit();
            ActionReturnTips();
        }
    }

    private void dataSendReceiver(DApiAccessResult result)
    {
    }
    private void GetInfoReceiver(DApiAccessResult result)
    {
        if ((int)result.code == 0)
        {
            // The announcement is applied only if the main GUI exists at that moment.
            if (MainGUI.GetMainGUI())
            {
                MainGUI.GetMainGUI().SetAnnounce();
            }
        }
        else
        {
            TipsGUI.dbError = true;
            PlatformManager.DBErrorAlert(gameObject.name, "DBConnectionReceiver");
            RegistApplicationQuit();
            ActionReturnTips();
        }
    }

    private void OtherDevicePlayingOK(string message)
    {
        StartCoroutine(loginAuthentication.AuthenticationPlayerId(PlatformManager.GetSocialID(), PlatformManager.GetUIID(), false));
    }
    
    /// <summary>
    /// Each call adds another handler, so any alert button pressed afterwards closes the app.
    /// </summary>
    public void RegistApplicationQuit()
    {
        EtceteraAndroidManager.alertButtonClickedEvent += WaitApplicationQuit;
    }

    private void WaitApplicationQuit(string butttonName)
    {
        Application.Quit();
    }
}
