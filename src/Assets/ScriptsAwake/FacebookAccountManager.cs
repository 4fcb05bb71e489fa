/*
 * Runs Facebook login on Android through one persistent instance and keeps the results in static
 * fields for other code to read. Start registers the instance, then LaunchFBLogin waits for the
 * network, asks the player first if no game-center account id is stored, and calls LoginCheck. A
 * valid session or a login event leads to LoginSuccess, whose two graph requests fill facebookId,
 * facebookName and friendsList. firstCheckReceive is a small state shared by these steps and the
 * alert handler, and static helpers open the feed, app-request and friend dialogs.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;

using DinosaurLib;

public class FacebookAccountManager : MonoBehaviour {

	/// <summary>
	/// The first instance becomes the shared one and survives scene loads; a later duplicate
	/// removes only this component, not its GameObject.
	/// </summary>
	void Start()
	{
		if( facebookAccountManager == null ){
			facebookAccountManager = this;
			AccountManager.returnTips += ReturnTips;
			DontDestroyOnLoad(gameObject);
			FacebookAndroid.init (false);
			FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.UseSystemAccountIfPresent);
			StartCoroutine(LaunchFBLogin());
		}else{
			Destroy(this);
		}
	}

	/// <summary>
	/// Login handlers are tied to enable state, so a disabled manager misses login results.
	/// </summary>
	void OnEnable()
	{
		DebugPlayMode.Log ("FacebookAccountManager Enable");
		FacebookManager.sessionOpenedEvent += LoginSuccess;
		FacebookManager.loginFailedEvent += LoginFailed;
	}

	void OnDisable()
	{
		DebugPlayMode.Log ("FacebookAccountManager Disable");
		FacebookManager.sessionOpenedEvent -= LoginSuccess;
		FacebookManager.loginFailedEvent -= LoginFailed;
	}

    /// <summary>
    /// Called through AccountManager.returnTips. If no Facebook login has succeeded, it resets the
    /// flow to CHECK_START and runs the login sequence again.
    /// </summary>
    void ReturnTips()
    {
        if (!usedFacebook)
        {
            checkStatus = false;
            firstCheckReceive = CHECK_START;
            StartCoroutine(LaunchFBLogin());
        }
    }

    /// <summary>
    /// Does nothing while TipsGUI.transactionDataLoad is set; otherwise, when AccountManager
    /// reports no stored game-center account, it calls AccountManager.ActionReturnTips.
    /// </summary>
    void CheckAccountData()
    {
        if (!TipsGUI.transactionDataLoad)
        {
            if (!AccountManager.StorageGameCenterAccountCheck())
            {
                AccountManager.ActionReturnTips();
            }
        }
    }

	/// <summary>
	/// Polls once per second until the network is available. With an empty stored account id, the
	/// player gets a Yes/later alert and the coroutine waits until FBCheckAlertResponse moves
	/// firstCheckReceive off CHECK_START; a later answer ends it without logging in.
	/// </summary>
	private IEnumerator LaunchFBLogin()
	{
        while (!NetworkChecker.CheckNetwork())
        {
            yield return new WaitForSeconds(1);
        }
        string storageAccount = PlayerPrefs.GetString("USED_GAMECENTER_ID", string.Empty);
        //保存されたGAMECENTERのアカウントが空か確認
        if (storageAccount == null || storageAccount.Length == 0)
        {
            // Subscribed before the alert is shown so the button reply is not missed;
            // FBCheckAlertResponse unsubscribes itself.
            EtceteraAndroidManager.alertButtonClickedEvent += FBCheckAlertResponse;

            string title = Localization.instance.Get("FirstFacebookLoginAlertTitle");
            string text = Localization.instance.Get("FirstFacebookLoginAlertText");
            string later = Localization.instance.Get("LATER");

            // The positive button text is the literal "Yes", which FBCheckAlertResponse compares
            // against.
            EtceteraAndroid.showAlert(title, text, "Yes", later);
            while(firstCheckReceive == CHECK_START)
            {
                yield return new WaitForSeconds(1);
            }
            if (firstCheckReceive == CHECK_TOUCHED_NO)
            {
                yield break;
            }
        }
        //ログイン処理開始
        firstCheckReceive = CHECK_TOUCHED_YES;
        // firstCheckReceive is forced to CHECK_TOUCHED_YES just above, so LoginCheck proceeds
        // after a Yes and also when an account was already stored.
        LoginCheck();
        
	}

	/// <summary>
	/// Runs only from CHECK_TOUCHED_YES and moves to PLAYING_CHECK first, so repeated calls during
	/// a login do nothing. An existing session goes straight to LoginSuccess; otherwise the native
	/// login starts, and its events come back through LoginSuccess or LoginFailed.
	/// </summary>
	void LoginCheck()
	{
        if (firstCheckReceive == CHECK_TOUCHED_YES)
        {
            firstCheckReceive = PLAYING_CHECK;
            if (FacebookAndroid.isSessionValid())
            {
                LoginSuccess();
            }
            else
            {
                DebugPlayMode.Log("no Session Login");
                FacebookAndroid.login();
            }
        }
	}

	void LoginSuccess()
	{
        PlatformManager.FinishLoading();
        DebugPlayMode.Log("FacebookAndroid Token present = " + !string.IsNullOrEmpty(FacebookAndroid.getAccessToken()) + "\nInstance Token present = " + !string.IsNullOrEmpty(Facebook.instance.accessToken));
		// Acts only while a login started by LoginCheck is in progress, so a session event at
		// other times only ends the loading display.
		if (firstCheckReceive == PLAYING_CHECK) {
			// Copies the native token into the shared instance when it has none, so the graph
			// requests below carry it.
			if(Facebook.instance.accessToken == null)
			{
				Facebook.instance.accessToken = FacebookAndroid.getAccessToken();
			}
			DebugPlayMode.Log("Facebook Login");
			// Each reply goes to its own callback: SetMeData marks Facebook as used, and
			// SetFriendData rebuilds friendsList.
			Facebook.instance.graphRequest("me?fields=id,name", HTTPVerb.GET, SetMeData);
			Facebook.instance.graphRequest("me?fields=friends.fields(picture,id,name)",HTTPVerb.GET , SetFriendData);
		}
	}

	/// <summary>
	/// Matches errors by exact message text. A user cancel marks Facebook unused, ends loading,
	/// resets firstCheckReceive to CHECK_TOUCHED_YES so a later LoginCheck can run, and checks
	/// account data. The other cancel message restarts the native login at once, and any other
	/// error is only logged.
	/// </summary>
	void LoginFailed(P31Error error)
	{
		DebugPlayMode.Log ("Facebook failed :" + error.message);
		DebugPlayMode.Log ("error code:" + error.code + "\nerror domain:" + error.domain + "\nuser info:" + error.userInfo);
		if (error.message == FAIL_CANCEL_MESSAGE) {
			DebugPlayMode.Log ("Facebook Cancel");
			usedFacebook = false;
			checkStatus = true;
			userCancel = true;
            firstCheckReceive = CHECK_TOUCHED_YES;
			PlatformManager.FinishLoading();

            CheckAccountData();
		}
		
		if (error.message == HOME_CANCEL_MESSAGE) {
			FacebookAndroid.login();
		}
	}

	/// <summary>
	/// Stores the player's id and name from the reply and marks the login as used and settled.
	/// Resetting firstCheckReceive to CHECK_TOUCHED_YES stops LoginSuccess from acting again until
	/// LoginCheck runs.
	/// </summary>
	void SetMeData(string key, object values)
	{
		facebookId = (string)GetDictionaryData (values, "id");
		facebookName = (string)GetDictionaryData (values, "name");
		Debug.Log(string.Format("Facebook My Id = {0}, name = {1}",facebookId, facebookName));
		usedFacebook = true;
		checkStatus = true;
        firstCheckReceive = CHECK_TOUCHED_YES;
		PlatformManager.FinishLoading();

        CheckAccountData();
	}

	/// <summary>
	/// friendsList is cleared before parsing, so a reply without a friends key leaves it empty.
	/// Each entry's is_silhouette is inverted into isPicture, so true means a real picture.
	/// </summary>
	void SetFriendData(string key,object values)
	{
		friendsList.Clear ();
		object dataList = GetDictionaryData (values, "friends");
		if (dataList == null) {
			return;
		}
		dataList = GetDictionaryData(dataList, "data");
		List<object> listData = (List<object>)dataList;
		foreach(object o in listData)
		{
			FacebookInviteDialog.FacebookStatus status = new FacebookInviteDialog.FacebookStatus();
			Dictionary<string, object> dic = (Dictionary<string,object>)o;
			foreach(KeyValuePair<string, object> pair in dic)
			{
				if(pair.Key == "id")
				{
					status.Id = (string) pair.Value;
				}
				if(pair.Key == "name")
				{
					status.name = (string)pair.Value;
				}
				if(pair.Key == "picture")
				{
					object pictureItems = GetDictionaryData(pair.Value,"data");
					Dictionary<string, object> picturedic = (Dictionary<string,object>)pictureItems;
					foreach(KeyValuePair<string, object> picurePair in picturedic)
					{
						if(picurePair.Key == "is_silhouette")
						{
							status.isPicture = !(bool)picurePair.Value;
						}
						if(picurePair.Key == "url")
						{
							status.pictureUrl = (string)picurePair.Value;
						}
					}
				}
			}
			friendsList.Add(status);
		}
	}

	/// <summary>
	/// Looks up key in a KeyValuePair, a Dictionary or a JsonObject, matching exact runtime types
	/// only. It returns null for a null key or when nothing matches; data must not be null, since
	/// GetType is called on it.
	/// </summary>
	object GetDictionaryData(object data, string key)
	{
		if(key == null) {return null;}
		if(data.GetType() == typeof(KeyValuePair<string, object>))
		{
			KeyValuePair<string, object> o = (KeyValuePair<string, object>) data;
			if(key == o.Key){ return o.Value; }
		}
		if(data.GetType() == typeof(Dictionary<string, object>))
		{
			Dictionary<string, object> dic = (Dictionary<string,object>)data;
			foreach (KeyValuePair<string, object> pair in dic)
			{
				if(key == pair.Key){ return pair.Value; }
			}
		}
		if(data.GetType() == typeof(JsonObject))
		{
			Dictionary<string,object> dic = (Dictionary<string, object>)data;
			foreach(KeyValuePair<string, object> pair in dic)
			{
				if(key == pair.Key){return pair.Value;}
			}
		}
		return null;
	}

	/// <summary>
	/// Opens the native feed dialog with the localized name, description and caption; the dialog's
	/// result is not observed here.
	/// </summary>
	public static void PostToWall()
	{
		string postToWallName = Localization.instance.Get("PostToWallName");
		string postToWallDescription = Localization.instance.Get("PostToWallDescription");
		string postToWallCaption = Localization.instance.Get("PostToWallCaption");
		Dictionary<string,string> posts = new Dictionary<string, string>();
		posts.Add("name", postToWallName);
		posts.Add("link", "http://link.example/app");
		posts.Add("picture", "http://assets.example/icon114.png");
		posts.Add("description", postToWallDescription);
		posts.Add("caption", postToWallCaption);
		posts.Add("app_id", "YOUR_FACEBOOK_APP_ID");
		FacebookAndroid.showDialog ("feed", posts);
	}
	
	/// <summary>
	/// Hooks both dialog events before the dialog opens, and each handler unsubscribes both when
	/// the dialog ends. With friendIDs the request targets those ids joined by commas; with null it
	/// passes the app_non_users filter instead.
	/// </summary>
	public static void FBAppRequest(string[] friendIDs)
	{
		FacebookManager.dialogFailedEvent += RequestDialogFailed;
		FacebookManager.dialogCompletedWithUrlEvent += RequestDialogSuccess;
		string title = Localization.instance.Get("AppRequestTitle");
		string message = Localization.instance.Get("AppRequestText");
		Dictionary<string, string> request = new Dictionary<string, string>();
        if (friendIDs != null)
        {
            request.Add ("to", string.Join (",", friendIDs));
        }
        else
        {
            request.Add ("filters", "app_non_users");
        }
		request.Add ("title", title);
		request.Add ("message", message);
		FacebookAndroid.showDialog ("apprequests", request);

	}
	public static void SendFrinedRequest(string facebookId)
	{
		Dictionary<string, string> request = new Dictionary<string, string> ();
		request.Add ("id", facebookId);
		FacebookAndroid.showDialog ("friends", request);
	}

	/// <summary>
	/// Starts a login from the UI whatever the earlier alert answer was, clearing the cancel and
	/// status flags. It needs Start to have set facebookAccountManager.
	/// </summary>
	public static void PlaingFBLogin()
	{
		firstCheckReceive = CHECK_TOUCHED_YES;
		userCancel = false;
		checkStatus = false;
		facebookAccountManager.LoginCheck ();
	}

	/// <summary>
	/// Passes the result URL to an open invite dialog, if there is one.
	/// </summary>
	private static void RequestDialogSuccess(string message)
	{
		if (FacebookInviteDialog.facebookInviteDialog != null) FacebookInviteDialog.facebookInviteDialog.SendReceiver(message);

		FacebookManager.dialogFailedEvent -= RequestDialogFailed;
		FacebookManager.dialogCompletedWithUrlEvent -= RequestDialogSuccess;
	}
	
	private static void RequestDialogFailed(P31Error error)
	{
		FacebookManager.dialogFailedEvent -= RequestDialogFailed;
		FacebookManager.dialogCompletedWithUrlEvent -= RequestDialogSuccess;
	}

    /// <summary>
    /// Any button other than "Yes" counts as No and marks the attempt as cancelled and settled.
    /// </summary>
    static void FBCheckAlertResponse(string buttonName)
    {
        if (buttonName == "Yes")
        {
            DebugPlayMode.Log("Facebook Alert YES Push");
            firstCheckReceive = CHECK_TOUCHED_YES;
        }
        else
        {
            DebugPlayMode.Log("Facebook Alert No Push");
            firstCheckReceive = CHECK_TOUCHED_NO;
            userCancel = true;
            checkStatus = true;
        }
        EtceteraAndroidManager.alertButtonClickedEvent -= FBCheckAlertResponse;
    }

	public static FacebookAccountManager facebookAccountManager = null;
	public static bool usedFacebook = false;
    
	public static string facebookId;
	public static string facebookName;
    /// <summary>
    /// Set true once a login attempt has settled by success, cancel or a declined alert; cleared
    /// when a new attempt starts.
    /// </summary>
    public static bool checkStatus = false;
		
    /// <summary>
    /// Set when the player declines the alert or cancels the login.
    /// </summary>
    public static bool userCancel = false;
	const string FAIL_CANCEL_MESSAGE = "User canceled log in.";
	const string HOME_CANCEL_MESSAGE = "User canceled operation.";

    /// <summary>
    /// Starts at CHECK_START, the value LaunchFBLogin waits on while the alert is open.
    /// </summary>
    public static int firstCheckReceive = 0;

    const int CHECK_START = 0;
    const int CHECK_TOUCHED_YES = 1;
    const int CHECK_TOUCHED_NO = 2;
    const int PLAYING_CHECK = 3;

    /// <summary>
    /// Rebuilt by SetFriendData on each friends reply.
    /// </summary>
    public static List<FacebookInviteDialog.FacebookStatus> friendsList = new List<FacebookInviteDialog.FacebookStatus>();

}
