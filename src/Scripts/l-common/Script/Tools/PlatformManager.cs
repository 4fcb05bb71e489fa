/*
 * Wraps Android platform calls in static methods. Native helpers are reached by creating an
 * AndroidJavaClass for the plugin activity and calling its static methods. Alerts and
 * notifications go through EtceteraAndroid, and social state is read from FacebookAccountManager
 * and FacebookAndroid. Alert texts are looked up through Localization before display, and
 * notification ids are kept in PlayerPrefs so a later cancel can find them by key.
 */
using UnityEngine;

public class PlatformManager {
		
	public static string GetUIID()
	{
		// A new AndroidJavaClass is created on every call, here and in the other native helpers;
		// nothing is cached between calls.
		AndroidJavaClass mainActivity = new AndroidJavaClass("jp.jalnorix.JurassicStory.PluginManagerActivity");
		return mainActivity.CallStatic<string>("GetIMEI");
	}
	
	public static string GetLocalCountryCode()
	{
		AndroidJavaClass mainActivity = new AndroidJavaClass("jp.jalnorix.JurassicStory.PluginManagerActivity");
		return mainActivity.CallStatic<string>("GetLocalCountryCode");
	}
	
	/// <summary>
	/// These three read static state held by FacebookAccountManager instead of querying the device.
	/// </summary>
	public static bool UsedSocial()
	{
				return FacebookAccountManager.usedFacebook;
	}
	
	public static bool SocialReady()
	{
				return FacebookAccountManager.checkStatus;
	}
	
	public static string GetSocialID()
	{
				return FacebookAccountManager.facebookId;
	}
	
	public static string GetAppVersion()
	{
		AndroidJavaClass mainActivity = new AndroidJavaClass("jp.jalnorix.JurassicStory.PluginManagerActivity");
		return mainActivity.CallStatic<string>("GetPackageName");
	}
	
	
	public static void SetLocalNotification(string msg, int second, string key)
	{
    // The id returned by scheduleNotification is stored under "NotifiCationKey;" plus key.
    // NotificationSetting passes a DateTime's ToString as the key, so cancelling needs the same
    // DateTime formatted the same way.
    PlayerPrefs.SetInt("NotifiCationKey;"+key,EtceteraAndroid.scheduleNotification(second,"JurassicStory",msg,msg,key,-1));
	}
	
	public static void CancelLocalNotification(string key)
	{
    // A stored 0 means nothing is pending, so the cancel is skipped; after cancelling, the id is
    // reset to 0 so a repeated cancel does nothing.
    if(PlayerPrefs.GetInt("NotifiCationKey;" + key, 0) != 0){
					EtceteraAndroid.cancelNotification(PlayerPrefs.GetInt("NotifiCationKey;" + key));
					PlayerPrefs.SetInt("NotifiCationKey;" + key, 0);
		}
	}
	

	public static void MoveReviewPage(string callObject, string method)
	{
		
			string title = Localization.instance.Get("ReviewTitle");
			string text = Localization.instance.Get("ReviewWord");
			string cancelButton = Localization.instance.Get("LATER");
			AndroidJavaClass mainActivity = new AndroidJavaClass("jp.jalnorix.JurassicStory.PluginManagerActivity");
			mainActivity.CallStatic("CheckRating");
	}
	
	
	public static void NetworkErrorAlert(string callObject, string method)
	{
			
			string title = Localization.instance.Get("NetworkTitle");
			string text = Localization.instance.Get("NetworkWord");
			string button = Localization.instance.Get("TryAgain");
			
			DebugPlayMode.Log("title:"+title+"\ntext"+text);
             // Shown with a single retry button; NetworkChecker listens for its click to check the
             // connection again.
             EtceteraAndroid.showAlert(title,text,button);
			
	}
	
	
	public static void DBErrorAlert(string callObject, string method)
	{
			
			string title = Localization.instance.Get("DBErrorTItle");
			string text = Localization.instance.Get("DBErrorWord");
		
			EtceteraAndroid.showAlert(title, text, Localization.instance.Get("OK"));
			
	}

	
	public static void VersionUpAlert(GameObject sendObject, string methodname, bool forced)
	{
			string title;
			string text;
			string buttonOK;
			string buttonCancel;
			
			// A forced update offers only OK with no cancel; otherwise both Update and Later are
			// offered.
			if(forced){
				title = Localization.instance.Get("ForcedUpdateTitle");
				text = Localization.instance.Get("ForcedUpdateWord");
				buttonOK = Localization.instance.Get("OK");
				buttonCancel = string.Empty;
			}
			else{
				title = Localization.instance.Get("UpdateTitle");
				text = Localization.instance.Get("UpdateWord");
				buttonOK = Localization.instance.Get("Update");
				buttonCancel = Localization.instance.Get("LATER");
			}
						
			if(forced){
					EtceteraAndroid.showAlert(title,text, buttonOK);
			}
			else{

					EtceteraAndroid.showAlert(title,text, buttonOK, buttonCancel);
			}
			
	}
	
	public static void WaitAlert()
	{
		string title = Localization.instance.Get("CAUTION");
		string text = Localization.instance.Get("DBUpdate");
		EtceteraAndroid.showAlert(title, text,Localization.instance.Get("OK"));
	}
	
	
	/// <summary>
	/// Shows the caller's title and message as given, with a localized OK button.
	/// </summary>
	public static void CreateAlert(string title, string message)
	{
		EtceteraAndroid.showAlert(title, message, Localization.instance.Get("OK"));
	}
	
	
	public static void OtherDeviceLoginAlert(string callObject, string method)
	{
		
			string title = Localization.instance.Get("CAUTION");
			string text = Localization.instance.Get("OtherDeviceWord");
			
			EtceteraAndroid.showAlert(title,text,Localization.instance.Get("OK"));
	}
	
	
	
	public static string GetFBAccessToken()
	{
			return FacebookAndroid.getAccessToken();
	}
	
	public static bool CheckValidAccessToken()
	{
			return FacebookAndroid.isSessionValid();
	}
	
	
	#region FB concept
	public static void SendFBAppRequest(string[] friendIDs, UnityEngine.GameObject requestObject)
	{
			FacebookAccountManager.FBAppRequest(friendIDs);
			
	}	
	
	
	public static void OpenFBPage()
	{
			AndroidJavaClass mainActivity = new AndroidJavaClass("jp.jalnorix.JurassicStory.PluginManagerActivity");
			mainActivity.CallStatic("OpenFBPage");
	}
	
	
 public static void FBLogin (GameObject rcvObj)
 {
     FacebookAccountManager.PlaingFBLogin();
 }
	
 public static void FBSendAppRequest(string[] friendIDs,GameObject requestObject)
 {
     FacebookAccountManager.FBAppRequest(friendIDs);
 }

 public static void GetFBMeAccountData(GameObject requestObject)
 {
 }
#endregion

	
	/// <summary>
	/// StartLoading shows the native busy indicator and FinishLoading closes it, so the two are
	/// meant to be called in pairs.
	/// </summary>
	public static void StartLoading()
	{
			AndroidJavaClass mainActivity = new AndroidJavaClass("jp.jalnorix.JurassicStory.PluginManagerActivity");
			mainActivity.CallStatic("ShowIndicator");
	}
	
	public static void FinishLoading()
	{
			DebugPlayMode.Log("send FB App Request");
			AndroidJavaClass mainActivity = new AndroidJavaClass("jp.jalnorix.JurassicStory.PluginManagerActivity");
			mainActivity.CallStatic("CloseIndicator");
	}
	
	public static void TapjoyInit()
	{
	}
	
	
	
	
	public static void TapjoySendPPE()
	{
	}
	

	public static void PurchaseTracking(int id)
	{
				AndroidJavaClass mainActivity = new AndroidJavaClass("jp.jalnorix.JurassicStory.PluginManagerActivity");
				// The id is placed in an object array, the argument form CallStatic takes.
				mainActivity.CallStatic("BillingTracking", new object[]{id});
	}
	
	/// <summary>
	/// Returns the native isAmazonStore result and logs it.
	/// </summary>
	public static bool IsAmazonStore()
	{
				AndroidJavaClass mainActivity = new AndroidJavaClass("jp.jalnorix.JurassicStory.PluginManagerActivity");
				bool ret =mainActivity.CallStatic<bool>("isAmazonStore");
				Debug.Log("isAmazonStore is"+ret);
				return ret;
	}
	
	public static string localizationFormatPrice(float price)
	{
				string localizationCurrency  = string.Empty;
				AndroidJavaClass mainActivity = new AndroidJavaClass("jp.jalnorix.JurassicStory.PluginManagerActivity");
				// The price goes to the native side as a float and comes back as a display string;
				// the empty default is replaced by whatever the call returns.
				localizationCurrency =mainActivity.CallStatic<string>("localizationFormatPrice", new object[]{price});
				Debug.Log("localizationFormatPrice is"+localizationCurrency);
				return localizationCurrency;
	}
	
	
	
		


}
