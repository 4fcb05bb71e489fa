/*
 * Runs the startup loading screen: it shows rotating tips and an animated "Loading" label, and it
 * moves a progress bar through fixed milestones while a chain of coroutines does the work.
 * ReceiveData is the spine. It checks the network and the API version, loads master data, then
 * branches on locally saved nest data, the transfer keys in PlayerPrefs and the mode into a first
 * play, a login, an account data transfer, an era change or a friend visit. Login results come
 * back through the AccountManager.loginEvent handlers below; each handler is subscribed just
 * before its Login or register call and unsubscribes itself once it runs. Every successful path
 * ends in EraSetting or MakeMap, which builds the game root and then destroys this loading object.
 * The static dbError flag is shared by all steps: once any receiver sets it, DBErrorStop stalls
 * whichever coroutine checks next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DinosaurLib;

public class TipsGUI : MonoBehaviour {

	private const string TIPS_COUNT_KEY = "TIPS_COUNT";
	public const string TRANSFER_KEY = "TRANSFER_PROGRESS";
    public const string TRANSFER_PLAYER_NO_KEY = "TRANSFER_PLAYER_NO";

    /// <summary>
    /// Used both as the seconds between first-play tips and as the divisor for the first progress
    /// step, which is 0.7 / 10 = 0.07.
    /// </summary>
    private const float FIRST_PLAY_WORD_ROOP_TIME = 10f;

    public enum InitMode{
		INIT_MODE,
		CHANGE_ERA_MODE,
		FRIEND_MODE,
	}

    /// <summary>
    /// Stage stored under TRANSFER_KEY so an interrupted TransferData can resume; TransferData
    /// compares the stored value numerically against 1 to 4 and also treats 5 like 0.
    /// </summary>
    public enum TransferProgress
    {
        NONE,
        PLAYER,
        MAP1,
        MAP2,
        MAP3,
        START,
    }
    /// <summary>
    /// Stays true from Init until MakeMap has finished loading data for the map.
    /// </summary>
    public static bool transactionDataLoad = true;
    /// <summary>
    /// Set by any failing receiver; nothing in this class clears it, so once set, every later
    /// DBErrorStop waits indefinitely.
    /// </summary>
    public static bool dbError = false;
    /// <summary>
    /// Static, so GCM registration, Tapjoy init and the automatic Init in Start happen only for the
    /// first instance in a process.
    /// </summary>
    public static bool init = false;
    /// <summary>
    /// Keeps SendToken to at most one send per process.
    /// </summary>
    private static bool tokenSend = false;
    /// <summary>
    /// Filled by GetApiVersionReceiver; ReceiveData polls it for non-null to continue past the
    /// version request.
    /// </summary>
    public static DinosaurLib.DinosaurApiVersion apiVersion = null;

    public UILabel tips;
	public UILabel loading;
	public DinosaurProgressBar progressBar;
	public TextAsset tipsText;

    /// <summary>
    /// Progress milestones: 0.7 after master data and login setup, 0.85 once map data is ready,
    /// 0.99 after resources, and 1.0 when the game root exists.
    /// </summary>
    public static readonly float[] PROGRESS_PERCENT = { 0.7f, 0.85f, 0.99f, 1.0f };

    public static string notificationToken = null;
	
	/// <summary>
	/// The current instance; Start replaces it and OnDestroy clears it only if it still points to
	/// the destroyed object.
	/// </summary>
	private static TipsGUI tipsGUI;
	private float waitCount;
  /// <summary>
  /// Player number returned by FirstUsedAccountReceiver, kept until ReturnFromAccountChangeDialog
  /// stores it for TransferData.
  /// </summary>
  private int transferNo;
  private DApiAccess cApiAccess;

	/// <summary>
	/// Set after the prologue so FirstPlayWord stops showing the second tip.
	/// </summary>
	private bool returnPrologue;
  private bool finishProgress;
	private InitMode mode;
  /// <summary>
  /// Gate for the optional-update alert; ReceiveData waits until ContinuePlay or a non-update
  /// button sets it.
  /// </summary>
  public bool play;

	/// <summary>
	/// A newer instance takes over from an older one: it stops the older one's coroutines so they
	/// cannot keep driving the shared statics, and destroys the older GameObject.
	/// </summary>
	void Start () {
    if (tipsGUI == null)
    {
	    tipsGUI = this;
    }
    else
    {
      tipsGUI.StopAllCoroutines();
      GameObject go = tipsGUI.gameObject;
      tipsGUI = this;
      Destroy(go);
    }
    DataDelete();
		AccountManager.returnTips += ReturnTips;

    // Letterboxes this screen's own camera the same way MakeMap later does for the main GUI
    // camera.
    SetRenderingRect(GetComponentInChildren<Camera>());

    // The shared API accessor; replies reach this object by SendMessage using the receiver name
    // set before each call.
    cApiAccess = gameObject.AddComponent<DApiAccess>();

    // Later instances created by ReturnTips call Init themselves, so Start must not call it a
    // second time.
    if (!init)
    {
      GoogleCloudMessagingManager.registrationSucceededEvent += registrationSucceededEvent;
      GoogleCloudMessagingManager.registrationFailedEvent += registrationFailedEvent;
      GoogleCloudMessaging.register("YOUR_GCM_SENDER_ID");

      PlatformManager.TapjoyInit();
      Init(InitMode.INIT_MODE);
      init = true;
    }
  }
	
	void Update () {
		// The label has three frames per second: waitCount 0.2 gives (int)0.6 % 3 = 0, one dot;
		// 0.5 gives 1, two dots; 0.9 gives 2, three dots; 1.0 gives 3 % 3 = 0 again.
		waitCount += Time.deltaTime;
		switch(((int)(waitCount * 3) % 3)){
		case 0:
			loading.text = "Loading.";
			break;
		case 1:
			loading.text = "Loading..";
			break;
		case 2:
			loading.text = "Loading...";
			break;
		default:
			loading.text = "Loading";
			break;
		}
	}

  /// <summary>
  /// Moves the bar toward percent by deltaTime/5 per frame, or deltaTime/2 when the target is 1.0.
  /// At 60 fps, going from 0 to 0.07 takes about 0.07 / 0.0033 ≈ 21 frames. When the next step
  /// would pass the target, or the bar is already above it, the else branch sets it to exactly
  /// percent, which also ends the loop, so the bar can move backwards.
  /// </summary>
  IEnumerator ProgressBarCheck(float percent)
  {
    while (progressBar._finishProgress != percent)
    {
      if (progressBar._finishProgress + Time.deltaTime / 5f <= percent)
      {
        progressBar._finishProgress += Time.deltaTime / (percent == 1f ? 2f : 5f);
      }
      else
      {
        progressBar._finishProgress = percent;
      }
      yield return 0;
    }
  }

  /// <summary>
  /// Any of the login handlers may still be subscribed if its login never answered, so all are
  /// removed to stop a callback reaching a destroyed object.
  /// </summary>
  void OnDestroy()
  {
    AccountManager.returnTips -= ReturnTips;
    AccountManager.loginEvent -= FirstUsedAccountReceiver;
    AccountManager.loginEvent -= NormalCheckReciver;
    AccountManager.loginEvent -= CheckAnotherAccountReceiver;
    AccountManager.loginEvent -= FirstPlayAccountReceiver;
    AccountManager.loginEvent -= ShiftAccountIdReceiver;
    AccountManager.loginEvent -= InitPlayerReceiver;
    AccountManager.loginEvent -= DuplicateNameProvisionReceiver;
    StopAllCoroutines();
    // Without this check, the OnDestroy of an instance replaced in Start would clear the reference
    // to its successor.
    if (tipsGUI == this)
    {
      tipsGUI = null;
    }
  }

  /// <summary>
  /// Returns true when master is a higher major.minor.patch version than storage, comparing the
  /// parts in order. Example: "1.3.0" against "1.2.9" decides on 3 &gt; 2, so the result is true;
  /// "1.2.3" against "1.2.3" is false. A master without exactly three parts, or a storage with
  /// fewer than three, returns true. Extra storage parts are ignored, and a non-numeric part makes
  /// int.Parse throw.
  /// </summary>
  public static bool UpperVersion(string master, string storage)
  {
    DebugPlayMode.Log("Master = " + master + "\nstorage=" + storage);
    string[] m_version = master.Split('.');
    string[] s_version = storage.Split('.');
    if (m_version.Length != 3 || s_version.Length < 3)
    {
      DebugPlayMode.LogError("BundleVersionError");
      return true;
    }
    int[] m_int = { int.Parse(m_version[0]), int.Parse(m_version[1]), int.Parse(m_version[2]) };
    int[] s_int = { int.Parse(s_version[0]), int.Parse(s_version[1]), int.Parse(s_version[2]) };
    if (m_int[0] != s_int[0])
    {
      return m_int[0] > s_int[0] ? true : false;
    }
    if (m_int[1] != s_int[1])
    {
      return m_int[1] > s_int[1] ? true : false;
    }

    return m_int[2] > s_int[2] ? true : false;
  }

	/// <summary>
	/// A first play, detected by missing nest data, rotates the fixed first-play lines; any other
	/// start shows the next tip from the tips file. Init then resets the selection and drag state
	/// left over from the map before starting ReceiveData.
	/// </summary>
	public void Init(InitMode mode){
    if (CheckFirstPlay())
    {
      StartCoroutine("FirstPlayWord");
    }
    else {
      SetTipsList();
    }
    this.mode = mode;
		transactionDataLoad = true;
		ObjectCollider.goSelectedObject = null;
		StageCollider.boIsDragged    = false;
		StageDirectorWithServer.eState = StageDirectorWithServer.State.STATE_NORMAL;

    DebugPlayMode.Log("instance " + BillingManager.billingManager);

		// The cloud transition only opens when returning from the map; a cold start has nothing to
		// cover.
		if(mode != InitMode.INIT_MODE)
			StartCoroutine(CloudAnimation.Open());

    progressBar.Init(0, DinosaurProgressBar.PROGRESSBAR_COLOR.TIPS_GREEN);

    StartCoroutine(ReceiveData(mode));
	}
	/// <summary>
	/// Resumes registration after the prologue; returnPrologue also changes which first-play tips
	/// rotate.
	/// </summary>
	public void ReturnFormPrologue(){
		returnPrologue = true;
		PlayerRegister();
	}

    public void ReturnFromAccountChangeDialog()
    {
        // Restarting at stage 0 with transferNo makes TransferData fetch that player's status
        // before their era maps.
        PlayerPrefs.SetInt(TRANSFER_KEY, 0);
        PlayerPrefs.SetInt(TRANSFER_PLAYER_NO_KEY, transferNo);
        StartCoroutine(TransferData());
    }

	/// <summary>
	/// Shows one tip per call and stores the next index. With 5 tips and stored index 4, tip 4 is
	/// shown and 0 is saved; a stored index past the end of a shorter list falls back to 0.
	/// </summary>
	void SetTipsList(){
    int tipsNo;
    string path = "Files/tips_info";
    if (Localization.instance.currentLanguage == "Japanese")
    {
      path += "_jp";
    }
    TextAsset file = Resources.Load(path) as TextAsset;
    string[] tipsArray = Util.GetArrayTipsInfo(file.text);
    tipsNo = PlayerPrefs.GetInt(TIPS_COUNT_KEY, 0);
    if (tipsNo >= tipsArray.Length) tipsNo = 0;
    tips.text = tipsArray[tipsNo];
    tipsNo++;
    if (tipsNo == tipsArray.Length) tipsNo = 0;
    PlayerPrefs.SetInt(TIPS_COUNT_KEY, tipsNo);
	}

    /// <summary>
    /// Progress during the INIT_MODE part: 0.07, then 0.2 after the version check (0.7 / 7 * 2) and
    /// 0.4 after master data (0.7 / 7 * 4), and 0.7 before the branch in every mode.
    /// </summary>
    IEnumerator ReceiveData(InitMode mode)
    {
        yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[0] / FIRST_PLAY_WORD_ROOP_TIME));
        yield return StartCoroutine(WaitNetworkConnect());
        yield return StartCoroutine(DBErrorStop());

        if (mode == InitMode.INIT_MODE)
        {
            cApiAccess.SetSendMsg(gameObject, "GetApiVersionReceiver");
            yield return StartCoroutine(cApiAccess.GetDinosaurApiVersion());
            // On failure GetApiVersionReceiver leaves apiVersion null, so this loop keeps waiting.
            while (apiVersion == null)
            {
                yield return 0;
            }

            yield return StartCoroutine(DBErrorStop());

            // A forced update stops the startup entirely; only the store or quit path in
            // UpdateAlertButtonAction continues from here.
            if (UpperVersion(apiVersion.forceDlVersion, PlatformManager.GetAppVersion()))
            {
                PlatformManager.VersionUpAlert(gameObject, "UpdateAlertButtonAction", true);
                EtceteraAndroidManager.alertButtonClickedEvent += UpdateAlertButtonAction;
                yield break;
            }
            else if (UpperVersion(apiVersion.dinosaurVersion, PlatformManager.GetAppVersion()))
            {
                play = false;
                PlatformManager.VersionUpAlert(gameObject, "ContinuePlay", false);
                EtceteraAndroidManager.alertButtonClickedEvent += UpdateAlertButtonAction;
                while (!play)
                {
                    yield return 0;
                }
            }

            yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[0] / 7 * 2));
            cApiAccess.SetSendMsg(gameObject, "MDataReceiver");
            yield return StartCoroutine(cApiAccess.GetAllMasterData(1));
            yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[0] / 7 * 4));
            yield return StartCoroutine(WaitNetworkConnect());
            yield return StartCoroutine(DBErrorStop());
            if (CheckFirstPlay())
            {
              FirstPlayMusic();
            }
            yield return StartCoroutine(WaitNetworkConnect());
            yield return StartCoroutine(DBErrorStop());
        }

        yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[0]));
        while (!PlatformManager.SocialReady())
        {
            yield return 0;
        }

		if (PlatformManager.UsedSocial())
        {
            UnityGameCenter.InitFriendsJson();
        }
		
		// Both keys are missing only on a device that has no era-1 nest data and has never started
		// a transfer. TransferData sets TRANSFER_KEY to 0 at its end but leaves the key present,
		// so a finished transfer still counts as not first play.
		if (!PlayerPrefs.HasKey(string.Format("KEY_NEST_DATA_LISTS_{0}", 1)) && !PlayerPrefs.HasKey(TRANSFER_KEY))
        {
            FirstPlay();
        }
        else
        {
            if (mode == InitMode.INIT_MODE)
            {
                // When CheckFirstLogin returns false, the login handler depends on the social
                // state: with no social login, an error dialog is shown; with a stored social
                // account, a pending transfer is resumed or a normal check is made; otherwise the
                // transfer stage is cleared and another account is checked.
                if (!GameAuthentication.CheckFirstLogin())
                {
                    if (!PlatformManager.UsedSocial())
                    {
                        MakePrologueDialog(PrologueDialog.Phase.SDK_ERROR);
                        yield break;
                    }
                    else if (AccountManager.StorageGameCenterAccountCheck())
                    {
                        if (PlayerPrefs.GetInt(TRANSFER_KEY) != 0)
                        {
                            DebugPlayMode.Log("Continue transfer");
                            StartCoroutine(TransferData());
                            yield break;
                        }
                        else
                        {
                            AccountManager.loginEvent += NormalCheckReciver;
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetInt(TRANSFER_KEY, 0);
                        AccountManager.loginEvent += CheckAnotherAccountReceiver;
                    }
                    // Each handler was subscribed above before Login, so the result event reaches
                    // exactly the chosen receiver.
                    AccountManager.Login();
                    yield break;
                }
                else
                {
                    if (PlatformManager.UsedSocial())
                    {
                        AccountManager.loginEvent += FirstUsedAccountReceiver;
                        AccountManager.Login();
                        yield break;
                    }
                    yield return StartCoroutine(DBErrorStop());
                    AccountManager.loginEvent += NormalCheckReciver;
                    AccountManager.Login();
                    yield break;
                }
            }
            else if (mode == InitMode.CHANGE_ERA_MODE)
            {
                // Era change: this era's map comes from the device, with no server request.
                DinoStorageDataAccess.DinosaurMapDataReadFromDeviceToComarea(DApiReceiverData.playerData.nowEraId);
                yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[1]));
                yield return StartCoroutine(EraSetting());
                yield break;
            }
            else if (mode == InitMode.FRIEND_MODE)
            {
                // The own map comes from the device and a friend's map from the server; both then
                // load resources for the era in CurrentPlayer.playerData.
                if (CurrentPlayer.IsPlayer())
                {
                    MakePlayerMap();
                }
                else
                {
                    yield return StartCoroutine(MakeFriendMap());
                }
                yield return StartCoroutine(DBErrorStop());
                yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[1]));
                yield return StartCoroutine(ResourceSetting(CurrentPlayer.playerData.nowEraId));
                yield return StartCoroutine(MakeMap());
                yield break;
            }
        }
    }

    /// <summary>
    /// Copies a player's server data to the device in resumable stages: status, then eras 1, 2 and
    /// 3. Each stage saves TRANSFER_KEY with PlayerPrefs.Save right after its data, so a restart
    /// skips finished stages. Progress runs from 0.7 in fifths of 0.15: 0.73, 0.76, 0.79, 0.82,
    /// then 0.85.
    /// </summary>
    IEnumerator TransferData()
    {
        tips.text = Localization.instance.Get("TRANSFER_TIPS_WORD");
        // The first-play tip rotation would overwrite the transfer message.
        StopCoroutine("FirstPlayWord");
        int eraId = 0;
        GameAuthentication cAccess = gameObject.AddComponent<GameAuthentication>();
        cAccess.SetSendMsg(gameObject, "MDataReceiver");
        // The player number is saved on first use so a resumed transfer fetches the same player
        // even when playerData was not loaded.
        int playerId = PlayerPrefs.GetInt(TRANSFER_PLAYER_NO_KEY, 0);
        if (playerId == 0)
        {
            playerId = DApiReceiverData.playerData.playerNo;
            PlayerPrefs.SetInt(TRANSFER_PLAYER_NO_KEY, playerId);
        }
        float sub = PROGRESS_PERCENT[1] - PROGRESS_PERCENT[0];
        //Playerデータ
        if (PlayerPrefs.GetInt(TRANSFER_KEY) < 1 || PlayerPrefs.GetInt(TRANSFER_KEY) == 5)
        {
            yield return StartCoroutine(cAccess.GetPlayerStatusData(playerId, false));
            yield return StartCoroutine(DBErrorStop());
            GameAuthentication.SetLoginOk();
            AccountManager.SetGameCenterAccount();
            DinoStorageDataAccess.DinosaurPlayerStatusDataSaveToDevice();
            PlayerPrefs.SetInt(TRANSFER_KEY, 1);
            PlayerPrefs.Save();
            DebugPlayMode.Log("playerData transfer");
        }
        else
        {
            // Status was already saved by an earlier run, so it is read back, and its playerNo is
            // used for the map requests.
            DinoStorageDataAccess.DinosaurPlayerStatusDataReadFromDeviceToComarea();
            playerId = DApiReceiverData.playerData.playerNo;
        }
        yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[0] + sub / 5));

        //ERA1データ
        if (PlayerPrefs.GetInt(TRANSFER_KEY) < 2)
        {
            eraId = 1;
            yield return StartCoroutine(cAccess.GetMapAllLists(playerId, eraId));
            yield return StartCoroutine(DBErrorStop());
            DinoStorageDataAccess.DinosaurMapDataSaveToDevice(eraId);
            PlayerPrefs.SetInt(TRANSFER_KEY, 2);
            PlayerPrefs.Save();
            yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[0] + sub / 5 * 2));
            DebugPlayMode.Log("era1 transfer");
        }

        if (PlayerPrefs.GetInt(TRANSFER_KEY) < 3)
        {
            //ERA2データ
            eraId = 2;
            yield return StartCoroutine(cAccess.GetMapAllLists(playerId, eraId));
            yield return StartCoroutine(DBErrorStop());
            DinoStorageDataAccess.DinosaurMapDataSaveToDevice(eraId);
            yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[0] + sub / 5 * 3));
            PlayerPrefs.SetInt(TRANSFER_KEY, 3);
            PlayerPrefs.Save();
            DebugPlayMode.Log("era2 transfer");
        }

        if (PlayerPrefs.GetInt(TRANSFER_KEY) < 4)
        {
            //ERA3データ
            eraId = 3;
            yield return StartCoroutine(cAccess.GetMapAllLists(playerId, eraId));
            yield return StartCoroutine(DBErrorStop());
            DinoStorageDataAccess.DinosaurMapDataSaveToDevice(eraId);
            PlayerPrefs.SetInt(TRANSFER_KEY, 4);
            PlayerPrefs.Save();
            yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[0] + sub / 5 * 4));
            DebugPlayMode.Log("era3 transfer");
        }

        // Finishing runs on every call, even when all four stages were done before an
        // interruption.
        DinoDataInit.PlayerDataAppendInit();
        DinoStorageDataAccess.DinosaurMapDataReadFromDeviceToComarea(DApiReceiverData.playerData.nowEraId);
        EffectMeasureData.dinosaurClear(DApiReceiverData.dinosaurMasters.Length);
        yield return StartCoroutine(cAccess.DelDuplePlayerInfo(PlatformManager.GetSocialID(), PlatformManager.GetUIID()));
        yield return StartCoroutine(DBErrorStop());
        TutorialController.Init();

        // Resetting both keys to 0 marks the transfer finished for NormalCheckReciver and
        // ReceiveData.
        PlayerPrefs.SetInt(TRANSFER_KEY, 0);
        PlayerPrefs.SetInt(TRANSFER_PLAYER_NO_KEY, 0);
        PlayerPrefs.Save();
        DebugPlayMode.Log("transfer Finish");
        yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[1]));
        yield return StartCoroutine(EraSetting());
        GameObject.Find("DinoDateTimeReceiver").GetComponent<DinoDateTime>().StartCheckGoal();
    }

    void MakePlayerMap()
    {
        DinoStorageDataAccess.DinosaurMapDataReadFromDeviceToComarea(DApiReceiverData.playerData.nowEraId);
        CurrentPlayer.InitFriendPlayerData();
    }

    IEnumerator MakeFriendMap()
    {
		int playerID_Friend = CurrentPlayer.friendID;
        CurrentPlayer.InitFriendPlayerData();

        // Reuses a GameAuthentication left by an earlier request instead of adding another.
        GameAuthentication cAccess = gameObject.GetComponent<GameAuthentication>() ?? gameObject.AddComponent<GameAuthentication>();
        cAccess.SetSendMsg(gameObject, "MDataReceiver");
        // The friend's status is fetched first because the map request needs their nowEraId.
        yield return StartCoroutine(cAccess.GetPlayerStatusData(playerID_Friend, true));
        yield return StartCoroutine(DBErrorStop());

        yield return StartCoroutine(cAccess.GetMapAllLists(playerID_Friend, CurrentPlayer.playerData.nowEraId));
        yield return StartCoroutine(DBErrorStop());
    }

    /// <summary>
    /// The token only exists once GCM registration has succeeded; if it has not arrived yet, this
    /// call sends nothing.
    /// </summary>
    void SendToken()
    {
        if (!tokenSend && notificationToken != null)
        {
            DApiAccess access = gameObject.GetComponent<DApiAccess>();
            access.SetPushNotificationToken(DApiReceiverData.playerData.playerNo, notificationToken);
            tokenSend = true;
        }
    }

    IEnumerator MakeMap()
    {
        // Goals and billing info only apply to the player's own map, not a friend's.
        if (CurrentPlayer.IsPlayer())
        {
            GoalsDirector.Init();
            GoalsDirector.SetRewardNumber();
            BillingManager.billingManager.StartCheckInfo();
        }

        if (PlatformManager.UsedSocial())
        {
            yield return StartCoroutine(SendFriendDataToDinosaurAPI());

            yield return StartCoroutine(GetFriendDateFromDinosaurAPI());
        }

        // The BGM is stopped, then one frame passes before the era's track is started.
        transactionDataLoad = false;
		SoundManager.StopBGM();
        SendToken();
		yield return 0;
		SoundManager.PlayBGM(CurrentPlayer.playerData.nowEraId);
		yield return 0;

		GameObject goStageDirector 	 = new GameObject();
		goStageDirector.transform.position = Vector3.zero;
		goStageDirector.name       = "StageDirector";
		goStageDirector.AddComponent<StageDirectorWithServer>();
        goStageDirector.AddComponent<InputDirector>();
		// The main GUI camera is placed at height 24, 40 units back, and tilted 30 degrees about
		// the X axis.
		GameObject goMainGUICamera = Instantiate(Resources.Load("Prefab/MainPage/MainGUICamera"),new Vector3(0,24,-40),Quaternion.AngleAxis(30,Vector3.right)) as GameObject;
		goMainGUICamera.name = "MainGUICamera";
        SetRenderingRect(goMainGUICamera.GetComponentInChildren<Camera>());

		GameObject goGameRoot 		 = new GameObject();
		goGameRoot.name 			       = "GameRoot";

		goStageDirector.transform.parent    = goGameRoot.transform;
		goMainGUICamera.transform.parent    = goGameRoot.transform;
        UnityGameCenter.ReportScore();
        yield return 0;
        while (goGameRoot == null)
        {
          yield return new WaitForSeconds(1.0f);
        }
        // The bar reaches 1.0 only after the game root exists; FinishProgress then hands over to
        // MainGUI.
        yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[3]));
        StartCoroutine(FinishProgress());
	}

    /// <summary>
    /// Screens narrower than 3:2 get a centred letterbox; wider and exact 3:2 screens keep their
    /// rect. Example, 4:3: ratio 1.333, height = 1.333 / 1.5 ≈ 0.889, y = (1 - 0.889) / 2 ≈ 0.056.
    /// </summary>
    public static void SetRenderingRect(Camera cam)
    {
        Rect rect = cam.rect;
        float screenRatio = (float)Screen.width / (float)Screen.height;
        float defaultRatio = 1.5f;
        if (screenRatio > defaultRatio)
        {
            // 特に何もせず、デフォルト幅のまま 
            return;
        }
        else
        if (screenRatio < defaultRatio)
        {
            rect.height = screenRatio / defaultRatio;
            rect.y = (1f - rect.height) / 2f;
        }
        else
        {
            // defaultRatioと同じ値なので何もしない 
            return;
        }
        cam.rect = rect;
    }

    /// <summary>
    /// The enable coroutine is started on MainGUI, not on this object, so it keeps running after
    /// Destroy(gameObject) removes the loading screen.
    /// </summary>
    public IEnumerator FinishProgress()
    {
        finishProgress = true;
        yield return new WaitForSeconds(0.5f);
        yield return MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().MainPageDisabled());
        if(mode !=InitMode.INIT_MODE)
          SoundManager.PlaySE(SoundManager.SE_TYPE.WORLD_SELECT, false, 1.0f);
        yield return 0;
        MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().MainPageEnabled());
        Destroy(gameObject);
    }

    /// <summary>
    /// An eraId of 0 comes from SetManga, before any era is known: era 1 resources are loaded and
    /// unused assets are not unloaded. Other ids first unload unused assets. Either way the bar
    /// ends at 0.99.
    /// </summary>
    IEnumerator ResourceSetting(int eraId) 
	{
        float diff = PROGRESS_PERCENT[2] - PROGRESS_PERCENT[1];
        if (eraId != 0) {
            yield return Resources.UnloadUnusedAssets();
        }
        else
        {
            eraId = 1;
        }
        switch (eraId)
        {
            case 1:
                DebugPlayMode.Log("Resources : Triassic");
				ResourcesSetting.SetResources(ResourcesSetting.TextureType.TRIASSIC_MAP);
				break;
            case 2:
                DebugPlayMode.Log("Resources : Jurassic");
                ResourcesSetting.SetResources(ResourcesSetting.TextureType.JURASSIC_MAP);
				break;
            case 3:
                DebugPlayMode.Log("Resouces : Creaceous");
                ResourcesSetting.SetResources(ResourcesSetting.TextureType.CRETACEOUS_MAP);
				break;
            default:
                DebugPlayMode.Log("Resources : Unknown");
                yield return 0;
                break;
        }

        yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[2]));
	}

    public IEnumerator InitDownloadAssetbundleItem()
    {
        yield break;
    }

    /// <summary>
    /// Repeats the network alert once a second until a connection is reported.
    /// </summary>
    IEnumerator WaitNetworkConnect()
    {
        while (!NetworkChecker.CheckNetwork())
        {
            NetworkChecker.AppearAlertView();
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Holds the calling coroutine while dbError is set; the DB error alert's callback,
    /// DBConnectionReceiver, then quits.
    /// </summary>
    IEnumerator DBErrorStop()
    {
        while (dbError)
        {
            yield return new WaitForSeconds(1000000.0f);
        }
    }

    /// <summary>
    /// Creates a new player's starting data, with the social flag passed as 1 or 0, and saves
    /// status and map to the device. MakeMap comes last, after the save.
    /// </summary>
    IEnumerator InitData()
    {
        yield return StartCoroutine(gameObject.AddComponent<DinoDataInit>().PlayerDataInit(DApiReceiverData.playerData.playerNo, DApiReceiverData.playerData.playerName, PlatformManager.UsedSocial() ? 1 : 0));
        TutorialController.Init(0);
        DinoStorageDataAccess.DinosaurPlayerStatusDataSaveToDevice();
        DinoStorageDataAccess.DinosaurMapDataSaveToDevice(DApiReceiverData.playerData.nowEraId);
        PlayerPrefs.Save();
        yield return StartCoroutine(MakeMap());
    }

    IEnumerator SendFriendDataToDinosaurAPI()
    {
        // With no friends there is nothing to send, and the request is skipped.
        if (FacebookAccountManager.friendsList.Count == 0) yield break;
		List<string> friendIDList = new List<string>();
        foreach (FacebookInviteDialog.FacebookStatus friendStatus in FacebookAccountManager.friendsList)
        {
            friendIDList.Add(friendStatus.Id);
        }
		yield return StartCoroutine(cApiAccess.SetPlayerFriendLists(DApiReceiverData.playerData.playerNo, friendIDList));
    }

    IEnumerator GetFriendDateFromDinosaurAPI()
    {
        yield return StartCoroutine(cApiAccess.GetPlayerFriendLists(DApiReceiverData.playerData.playerNo));
    }

    /// <summary>
    /// Common end of the login paths: ensure map data, load era resources, build the map.
    /// </summary>
    IEnumerator EraSetting()
    {
        yield return StartCoroutine(ProgressBarCheck(PROGRESS_PERCENT[1]));
        cApiAccess.SetSendMsg(gameObject, "MDataReceiver");
        yield return StartCoroutine(gameObject.AddComponent<DinoDataInit>().CretaceousMapInit());
        yield return StartCoroutine(ResourceSetting(CurrentPlayer.playerData.nowEraId));
        yield return StartCoroutine(MakeMap());
    }

    /// <summary>
    /// The era-1 resources load in the background while the prologue dialog is shown.
    /// </summary>
    void SetManga()
    {
        AccountManager.SetGameCenterAccount();
        StartCoroutine(ResourceSetting(0));
        MakePrologueDialog(PrologueDialog.Phase.SDK_CONFIRM);
    }
    void FirstPlay()
    {
        if (PlatformManager.UsedSocial())
        {
            FirstPlayUsedGameCenter();
        }
        else
        {
            SetManga();
        }
    }

    void FirstPlayUsedGameCenter()
    {
        AccountManager.loginEvent += FirstPlayAccountReceiver;
        AccountManager.Login();
    }

    /// <summary>
    /// The dialog is parented to the tips label's grandparent with its local transform reset, and
    /// it is anchored to this screen's camera one depth step in front.
    /// </summary>
    void MakePrologueDialog(PrologueDialog.Phase type)
    {
        GameObject preload = Instantiate(Resources.Load("Prefab/AlertDialog/PrologueDialog")) as GameObject;
		preload.transform.parent = tips.transform.parent.parent;
        preload.transform.localPosition = Vector3.zero;
        preload.transform.localRotation = Quaternion.identity;
        preload.transform.localScale = new Vector3(1, 1, 1);
        preload.GetComponent<PrologueDialog>().Initalize(type);
        UIAnchor anchor = preload.GetComponentInChildren<UIAnchor>();
        anchor.uiCamera = GetComponentInChildren<Camera>();
        anchor.depthOffset = -1f;
        
    }

    /// <summary>
    /// The handler must be subscribed before FirstPlayRegister so it receives the registration
    /// result.
    /// </summary>
    void PlayerRegister()
    {
        AccountManager.loginEvent += InitPlayerReceiver;
        AccountManager.FirstPlayRegister();
    }

    void DuplicateNameRegister()
    {
        AccountManager.loginEvent += DuplicateNameProvisionReceiver;
        AccountManager.FirstPlayRegister();
    }

    /// <summary>
    /// Status is read first because the map load uses its nowEraId.
    /// </summary>
    void InitDataReadFromDevice()
    {
        DinoStorageDataAccess.DinosaurPlayerStatusDataReadFromDeviceToComarea();
        DinoStorageDataAccess.DinosaurMapDataReadFromDeviceToComarea(DApiReceiverData.playerData.nowEraId);
        DinoDataInit.PlayerDataAppendInit();
        DinoStorageDataAccess.EffectMeasureDataReadFromDevice(DApiReceiverData.dinosaurMasters.Length);
    }

    /// <summary>
    /// Removes the whole loading hierarchy, and starts a fresh INIT_MODE screen only when no main
    /// page exists to return to.
    /// </summary>
    void ReturnTips()
    {
        Destroy(transform.root.gameObject);
        if (MainGUI.GetMainGUI() == null)
        {
            // The new screen's Start sees init already true, so the Init call below is the only
            // one it gets.
            GameObject tipsObj = Instantiate(Resources.Load("Prefab/MainPage/Tips")
                       , new Vector3(0, 1000), Quaternion.identity) as GameObject;
            TipsGUI tips = tipsObj.GetComponent<TipsGUI>();
            tips.Init(InitMode.INIT_MODE);
        }
    }

    void FirstPlayMusic()
    {
        AudioSource bgm = GameObject.Find("BGMObject").GetComponent<AudioSource>();
        bgm.clip = Resources.Load("Music/bgm2") as AudioClip;
        bgm.loop = true;
        bgm.Play();
    }

    IEnumerator FirstPlayWord()
    {
        int i = 0;
        string[] firstPlayTips = new string[] { Localization.instance.Get("FirstPlayTips1"), Localization.instance.Get("FirstPlayTips2"), Localization.instance.Get("FirstPlayTips3") };
        while (true)
        {
          if (i == 1 && returnPrologue) i++;
          if (i == firstPlayTips.Length) i = 0;
          tips.text = firstPlayTips[i];
          i++;
          yield return new WaitForSeconds(FIRST_PLAY_WORD_ROOP_TIME);
        }
    }

    bool CheckFirstPlay()
    {
      // Only era 1's nest data key is checked.
      return !PlayerPrefs.HasKey(string.Format("KEY_NEST_DATA_LISTS_{0}", 1));
    }

    void ContinuePlay()
    {
        play = true;
    }
    /// <summary>
    /// OK and Update open the app page and quit. Any other button sets play so ReceiveData
    /// continues. Either way the handler removes itself.
    /// </summary>
    void UpdateAlertButtonAction(string buttonName)
    {
        switch (buttonName)
        {
            case "OK":
            case "Update":
                AndroidJavaClass manager = new AndroidJavaClass("jp.jalnorix.JurassicStory.PluginManagerActivity");
                manager.CallStatic("GoToAppPage");
                Application.Quit();
                break;
            default:
                play = true;
                break;
        }
        EtceteraAndroidManager.alertButtonClickedEvent -= UpdateAlertButtonAction;
    }

    /// <summary>
    /// Result of registering a new player. On success with an id, the data is created and the map
    /// is built. An id of 0 is a DB error. The transfer keys are cleared whatever the result.
    /// </summary>
    void InitPlayerReceiver(GameAuthentication.DinosaurApiAuthenticationResult result)
    {
        if (result.msg.code == ResultCode.SUCCEEDED_HTTP_RESPONSE)
        {
            if (result.dinosaurApiId != 0)
            {
                if (PlatformManager.UsedSocial())
                {
                    GameAuthentication.SetLoginOk();
                }
                AccountManager.SetGameCenterAccount();
                DApiReceiverData.playerData.playerNo = result.dinosaurApiId;
                StartCoroutine(InitData());
            }
            else
            {
                DebugPlayMode.LogError("Player Init Register Error");
                PlatformManager.DBErrorAlert(gameObject.name, "DBConnectionReceiver");
                dbError = true;
            }
        }
        PlayerPrefs.SetInt(TRANSFER_KEY, 0);
        PlayerPrefs.SetInt(TRANSFER_PLAYER_NO_KEY, 0);
        AccountManager.loginEvent -= InitPlayerReceiver;
    }

    /// <summary>
    /// An id of 0 means no server player exists for this account, so one is made from device data;
    /// a playerNo of -1 in that data needs registration under a duplicate name. A nonzero id is
    /// offered as an account change.
    /// </summary>
    void FirstUsedAccountReceiver(GameAuthentication.DinosaurApiAuthenticationResult result)
    {
        if (result.msg.code == ResultCode.SUCCEEDED_HTTP_RESPONSE)
        {
            if (result.dinosaurApiId == 0)
            {//Player create
                InitDataReadFromDevice();
                if (DApiReceiverData.playerData.playerNo == -1)
                {
                    DuplicateNameRegister();
                }
                else
                {
                    AccountManager.loginEvent += ShiftAccountIdReceiver;
                    // Registers this account and continues in ShiftAccountIdReceiver.
                    AccountManager.RegistAccountId();
                }
            }
            else
            {//正常にプレイヤーチェック可能
                transferNo = result.dinosaurApiId;
                MakePrologueDialog(PrologueDialog.Phase.ACCOUNT_CHANGE);
            }
        }
        PlayerPrefs.SetInt(TRANSFER_KEY, 0);
        PlayerPrefs.SetInt(TRANSFER_PLAYER_NO_KEY, 0);
        AccountManager.loginEvent -= FirstUsedAccountReceiver;
    }

    /// <summary>
    /// Adopts the id returned for the device player and goes straight to the map.
    /// </summary>
    void ShiftAccountIdReceiver(GameAuthentication.DinosaurApiAuthenticationResult result)
    {
        if (result.msg.code == ResultCode.SUCCEEDED_HTTP_RESPONSE)
        {
            DApiReceiverData.playerData.playerNo = result.dinosaurApiId;
            GameAuthentication.SetLoginOk();
            AccountManager.SetGameCenterAccount();
            TutorialController.Init();
            StartCoroutine(EraSetting());
        }
        AccountManager.loginEvent -= ShiftAccountIdReceiver;
    }

    /// <summary>
    /// A zero id falls back to device data and registers under a duplicate name, or raises a DB
    /// error. A saved transfer player number means an interrupted transfer, which is resumed.
    /// Otherwise, device data starts the map as usual.
    /// </summary>
    void NormalCheckReciver(GameAuthentication.DinosaurApiAuthenticationResult result)
    {
        if (result.msg.code == ResultCode.SUCCEEDED_HTTP_RESPONSE)
        {
            if (result.dinosaurApiId == 0)
            {
                //Get問い合わせして存在しない
                //ここにくるのはほぼDBエラーのみ
                InitDataReadFromDevice();
                if (DApiReceiverData.playerData.playerNo == -1)
                {
                    DuplicateNameRegister();
                }
                else
                {
                    DebugPlayMode.LogError("Can't find Player");
                    PlatformManager.DBErrorAlert(gameObject.name, "DBConnectionReceiver");
                    dbError = true;
                }
            }
            else if (PlayerPrefs.GetInt(TRANSFER_PLAYER_NO_KEY) != 0)
            {
                StartCoroutine(TransferData());
            }
            else
            {
              //ふつうの初期化
              InitDataReadFromDevice();
              if (DApiReceiverData.playerData.playerNo == -1)
              {
                DuplicateNameRegister();
              }
              else
              {
                TutorialController.Init();
                StartCoroutine(EraSetting());
              }
            }
        }
        AccountManager.loginEvent -= NormalCheckReciver;
    }

    /// <summary>
    /// With no server player, first play starts with the prologue. An existing player is
    /// transferred; playerNo is set first because TransferData falls back to it when no transfer
    /// number is saved.
    /// </summary>
    void FirstPlayAccountReceiver(GameAuthentication.DinosaurApiAuthenticationResult result)
    {
        if (result.msg.code == ResultCode.SUCCEEDED_HTTP_RESPONSE)
        {
            if (result.dinosaurApiId == 0)
            {
                SetManga();
            }
            else
            {
                DApiReceiverData.playerData.playerNo = result.dinosaurApiId;
                StartCoroutine(TransferData());
            }
        }
        AccountManager.loginEvent -= FirstPlayAccountReceiver;
    }

    /// <summary>
    /// Same outcomes as FirstPlayAccountReceiver, used after the transfer stage was reset in
    /// ReceiveData.
    /// </summary>
    void CheckAnotherAccountReceiver(GameAuthentication.DinosaurApiAuthenticationResult result)
    {
        if (result.msg.code == ResultCode.SUCCEEDED_HTTP_RESPONSE)
        {
            if (result.dinosaurApiId == 0)
            {
                SetManga();
            }
            else
            {
                DApiReceiverData.playerData.playerNo = result.dinosaurApiId;
                StartCoroutine(TransferData());
            }
        }
        AccountManager.loginEvent -= CheckAnotherAccountReceiver;
    }

    /// <summary>
    /// Result of registering under a duplicate name; a zero id is treated as a DB error.
    /// </summary>
    void DuplicateNameProvisionReceiver(GameAuthentication.DinosaurApiAuthenticationResult result)
    {
        if (result.msg.code == ResultCode.SUCCEEDED_HTTP_RESPONSE)
        {
            if (result.dinosaurApiId == 0)
            {
                DebugPlayMode.LogError("Can't Create Player");
                PlatformManager.DBErrorAlert(gameObject.name, "DBConnectionReceiver");
                dbError = true;
            }
            else
            {
                DApiReceiverData.playerData.playerNo = result.dinosaurApiId;
                if (PlatformManager.UsedSocial())
                {
                    GameAuthentication.SetLoginOk();
                }
                AccountManager.SetGameCenterAccount();
                TutorialController.Init();
                StartCoroutine(EraSetting());
            }
        }
        AccountManager.loginEvent -= DuplicateNameProvisionReceiver;
    }

    /// <summary>
    /// Shared receiver for server data requests: success returns, and any other code raises the DB
    /// error alert and stalls the flow through dbError.
    /// </summary>
    void MDataReceiver(DApiAccessResult result)
    {
        if (result.code == ResultCode.SUCCEEDED_HTTP_RESPONSE)
        {
            return;
        }
        DebugPlayMode.LogError(result.code);
        PlatformManager.DBErrorAlert(gameObject.name, "DBConnectionReceiver");
        dbError = true;
    }

    /// <summary>
    /// Callback named in every DBErrorAlert call here.
    /// </summary>
    void DBConnectionReceiver()
    {
        DebugPlayMode.LogError("DBError ApplicationQuit");
        Application.Quit();
    }

    void NetworkConnectionReceiver()
    {
        DebugPlayMode.LogError("NetworkError TryAgain");
        return;
    }

    /// <summary>
    /// Stores the version, which releases the wait in ReceiveData, and gives AccountManager the
    /// master data version.
    /// </summary>
    void GetApiVersionReceiver(DApiAccessResult result)
    {
        if (result.code == ResultCode.SUCCEEDED_HTTP_RESPONSE)
        {
            apiVersion = result.apiObjData as DinosaurApiVersion;
            AccountManager.deviceMasterVer = apiVersion.masterDataVersion;
        }
        else
        {
            DebugPlayMode.LogError(result.code);
            dbError = true;
            PlatformManager.DBErrorAlert(gameObject.name, "DBConnectionReceiver");
        }
    }

    /// <summary>
    /// Keeps the token for SendToken and removes both handlers so later events are ignored.
    /// </summary>
    private void registrationSucceededEvent(string registrationId)
    {
        DebugPlayMode.Log("registrationSucceededEvent: " + registrationId);
        notificationToken = registrationId;
        GoogleCloudMessagingManager.registrationSucceededEvent -= registrationSucceededEvent;
        GoogleCloudMessagingManager.registrationFailedEvent -= registrationFailedEvent;
    }

    private void registrationFailedEvent(string error)
    {
        DebugPlayMode.Log("registrationFailedEvent: " + error);
        GoogleCloudMessagingManager.registrationSucceededEvent -= registrationSucceededEvent;
        GoogleCloudMessagingManager.registrationFailedEvent -= registrationFailedEvent;
    }

    static Dictionary<string, int> bsf = null;
    void DataDelete()
    {
      return;
    }
}
