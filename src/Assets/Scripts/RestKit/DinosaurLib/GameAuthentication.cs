/*
 * Calls the game's authentication HTTP endpoints from Unity coroutines and reports each outcome to
 * a GameObject through SendMessage. The login and registration coroutines format a URL, send it
 * with WWW, and parse the reply with resultAuthenticationPlayerId or resultAuthenticationUIID.
 * They retry up to three times with a five-second pause, then call SendMsg with the last result.
 * Logout first packs the EffectMeasureData records into a form, posts it, and clears the records
 * only when the reply carries code 1. Static helpers keep a first-login flag in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;
using LitJson;

namespace DinosaurLib
{
public class GameAuthentication : DApiAccess
{
	public GameAuthentication()
	{
	}
	
	/// <summary>
	/// Stores the target object and method name that SendMsg uses. The parameterless constructor
	/// assigns neither here.
	/// </summary>
	public GameAuthentication( GameObject obj, string method )
	{
		gameObj = obj;
		this.receiveMethod = method;
	}
	
	//--------------------------------------------------------------------------
	
	private static string KEY_LOGIN_STAMP = "login_stamp";
	/// <summary>
	/// The value SetLoginOk writes; CheckFirstLogin treats any other stored integer as a first
	/// login.
	/// </summary>
	private static int LOGIN_OK = 1;
	
	public static int DUPLICATION_NICE_NAME = -1;

	public static int LOGIN_STATUS_NORMAL = 1;
	public static int LOGIN_STATUS_DUPLE = 2;
	public static int LOGIN_STATUS_ALREADY_OTHER_DEVICE = 3;
	public static int LOGIN_STATUS_OTHER_DATA_ACTIVE = 4;
	public static int LOGIN_STATUS_OTHER_DATA_NON_ACTIVE = 5;
	
	public class SdkLoginResult
	{
	    public SdkLoginResult()
	    {
	        sdkPlayerId = null;
	        nickName = null;
	    }
	    
	    public string sdkPlayerId {get;set;}
	    public string nickName {get;set;}
	}
	
	/// <summary>
	/// Result handed to the receiver. msg carries the outcome code and text. dinosaurApiId,
	/// nickName and status are filled only when the reply had code 1 and its datas mapped to
	/// AuthenticationResult; otherwise they stay 0, null and 0.
	/// </summary>
	public class DinosaurApiAuthenticationResult
	{
	    public DinosaurApiAuthenticationResult(){}
	    public DApiAccessResult msg {get;set;}
	    public int dinosaurApiId {get;set;}
	    public string nickName {get;set;}
	    public int status {get;set;}
	}
	
	//--------------------------------------------------------------------------

	//--------------------------------------------------------------------------
    // SDK ログイン情報
	public GameAuthentication.SdkLoginResult LoginStatusFromGameCenterSDK(){
	      GameAuthentication.SdkLoginResult login_stus = new GameAuthentication.SdkLoginResult();
	      return login_stus;
	}
	
	public GameAuthentication.SdkLoginResult LoginStatusFromAndroidSDK(){
	      GameAuthentication.SdkLoginResult login_stus = new GameAuthentication.SdkLoginResult();

	      return login_stus;
	}

	public string GetUIID(){
	   string uiid = PlatformManager.GetUIID();
       return uiid;
	}

	public string GetImei(){
	      return "android12345";
	}
	//--------------------------------------------------------------------------

	//--------------------------------------------------------------------------
    // 初回ログインフラグ
	public static bool CheckFirstLogin()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key. A fresh install therefore reads 0 and
		// counts as a first login until SetLoginOk has stored 1.
		int check = PlayerPrefs.GetInt(KEY_LOGIN_STAMP);	
		return (check == LOGIN_OK) ? false : true;
	}
	
	public static void SetLoginOk()
	{
		// Call after a first login completes; from then on CheckFirstLogin returns false on this
		// device while the key holds 1.
		PlayerPrefs.SetInt( KEY_LOGIN_STAMP, LOGIN_OK );
	}
	//--------------------------------------------------------------------------

	//--------------------------------------------------------------------------
	
	/// <summary>
	/// Authentications the player identifier.
	/// playerID登録
	/// </summary> 
	/// <returns>The player identifier.</returns>
	/// <param name="playerId">Player identifier.</param>
	/// <param name="uiid">Uiid.</param>
    /// <param name="check">Check.</param>    
    public IEnumerator AuthenticationPlayerId(string playerId, string uiid, bool check)
    {
	     // This overload only checks an existing player: regist and init are sent as 0 and the
	     // nickname as an empty string, while check becomes icheck 1 or 0.
	     int iRegist = 0;
	     int iInit = 0;
	     int icheck = 0;
	     
	     if(check == false){
	          icheck = 0;
	     }else{
	          icheck = 1;
         }
	     
	     // playerId is escaped so characters such as ':' or '&' stay inside one query value.
	     playerId = WWW.EscapeURL(playerId);

	     GameAuthentication.DinosaurApiAuthenticationResult authentication_result = new GameAuthentication.DinosaurApiAuthenticationResult();
	     // Up to three attempts; the loop stops as soon as the parsed result code has integer
	     // value 0. Otherwise it waits five seconds and tries again. If all three fail, the third
	     // result is sent after three five-second waits, so the receiver hears back no sooner than
	     // about 15 seconds.
	     for(int i=0;i<3;i++){
	     	string url = string.Format(URL_GET_AUTHENTICATION_PLAYER_ID, "https://dinosaur.example/dinosaurAPI/HttpRequestsGameAuthentication/" ,Util.osJudgment(), iRegist, iInit, icheck, playerId, string.Empty, uiid, PlatformManager.GetLocalCountryCode());
	     	DebugPlayMode.Log("url :"+url);
	     	WWW www = new WWW( url );

	     	// WWW終了待ち
	     	yield return www;

	     	authentication_result = resultAuthenticationPlayerId(www);

	     	if((int)authentication_result.msg.code == 0) break;
	     	
	     	// タイムタウト待機
	     	yield return new WaitForSeconds(5f);
	     }
	     
	     // Exactly one message is sent per call, whether or not an attempt succeeded.
	     SendMsg(authentication_result);
    }

    // 登録
    public IEnumerator AuthenticationPlayerId(string playerId, string uiid, string nickName, bool regist, bool init)
    {
	     int iRegist;
	     int iInit;
	
	     if(regist == false){
		     iRegist = 0;
	     }else{
		     iRegist = 1;
	     }
	
	     if(init == false){
		     iInit = 0;
	     }else{
		     iInit = 1;
	     }

	     // All three strings are escaped, so a nickname with spaces or '&' stays one query value.
	     // The check flag is sent as 0, and the URL is built once because nothing in it changes
	     // between attempts.
	     uiid = WWW.EscapeURL(uiid);
	     playerId = WWW.EscapeURL(playerId);
	     nickName = WWW.EscapeURL(nickName);

	     GameAuthentication.DinosaurApiAuthenticationResult authentication_result = new GameAuthentication.DinosaurApiAuthenticationResult();
	     string url = string.Format(URL_GET_AUTHENTICATION_PLAYER_ID, "https://dinosaur.example/dinosaurAPI/HttpRequestsGameAuthentication/", Util.osJudgment(), iRegist, iInit, 0, playerId, nickName, uiid, PlatformManager.GetLocalCountryCode());
	     DebugPlayMode.Log("url :"+url);

	     for(int i=0;i<3;i++){
		     WWW www = new WWW( url );

		     // WWW終了待ち
		     yield return www;

		     authentication_result = resultAuthenticationPlayerId(www);
	     
		     if((int)authentication_result.msg.code == 0) break;

		     // タイムタウト待機
		     yield return new WaitForSeconds(5f);
	     }
	     
	     SendMsg(authentication_result);
    }

    // 重複したPlayerId削除
    public IEnumerator DelDuplePlayerInfo(string playerId, string uiid)
    {
		  //コロン変換
		  playerId = Util.DColonReplace(playerId);

		  string url = string.Format(URL_GET_AUTHENTICATION_DEL_PLAYER_INFO , "https://dinosaur.example/dinosaurAPI/HttpRequestsGameAuthentication/", playerId, uiid);
		  DebugPlayMode.Log("url :"+url);
		  for(int i=0;i<3;i++){
		 	    WWW www = new WWW( url );
		    
	            // WWW終了待ち
	            yield return www;
	     
	            if(www.error == null){
	     	        break;
	            }
	            // タイムタウト待機
	            yield return new WaitForSeconds(5f);
	            // Logged after the wait; www still refers to the failed request here.
	            DebugPlayMode.Log("DelDuplePlayerInfo error:"+www.error);
	      }
    }

    // ログアウト
    public IEnumerator Logout(int playerId, string uiid)
    {
		  // dlFlag and error_msg persist across attempts. For example, if attempt one replies code
		  // 5 and attempt two returns nothing readable, the reported message still says code 5.
		  bool dlFlag = false;
		  string error_msg = "DinosaurAPI down";
		  
		  WWWForm logoutDatasForm = MakeEffectMeasureDataToDinosaurApi();
		  // With no form, this yields one frame and no request is posted. The result is then sent
		  // as constructed, with neither code nor msg set here.
		  if(logoutDatasForm==null){
		    yield return null;
		  }
		  
		  DApiAccessResult logout_result = new DApiAccessResult();
		  if(logoutDatasForm!=null){
		     string url = string.Format(URL_GET_AUTHENTICATION_LOGOUT_INFO , "https://dinosaur.example/dinosaurAPI/HttpRequestsGameAuthentication/", playerId, uiid);
		     DebugPlayMode.Log("Logout url:"+url);
		     for(int i=0;i<3;i++){
			      WWW www = new WWW( url ,logoutDatasForm);
			      // WWW終了待ち
				  yield return www;
				
				  // When setDinosaurApiData returns null, dlFlag stays false and the attempt fails
				  // with the current error_msg.
				  string dinosaurApiData = setDinosaurApiData(www.text);

				  try{
					  if(dinosaurApiData != null){
					      JSONObject json = new JSONObject(dinosaurApiData);
						  int code = (int)json.GetField("code").n;
						  DebugPlayMode.Log("code:"+code);

						  // Only code 1 counts as a successful logout.
						  if(code == 1){
							  dlFlag = true;
						  }else{
							  error_msg = "DinosaurAPI error code:"+code;
						  }
					  }
				  }catch(Exception e){
		              DebugPlayMode.Log("not json data:"+e);
				  }
				  
				  // The failure code is written on every attempt and replaced with RECEV_OK only
				  // on success.
				  logout_result.code = DApiAccessResult.EnumResult.SET_PLAYER_MAP_INFO_RECEV_ERROR;
				  logout_result.msg = error_msg;
				
				  if(dlFlag){
					  logout_result.code = DApiAccessResult.EnumResult.RECEV_OK;
					  // Records are cleared only after the server accepted them, so a failed
					  // logout keeps them for the next Logout call to post again.
					  EffectMeasureData.dinosaurClear();
				      break;
				  }
				  // タイムタウト待機
				  yield return new WaitForSeconds(5f);
		     }
		  }
		  SendMsg(logout_result);
		  logout_result = null;
    }
	//--------------------------------------------------------------------------
	
	//==================================================
	//
	// 計測データ管理
	//
	//==================================================
	
	private WWWForm MakeEffectMeasureDataToDinosaurApi() {
		WWWForm formData = new WWWForm();

		try
		{
			//累計情報
			string memberShipStMeasureInTotal_json = JsonMapper.ToJson(EffectMeasureData.memberShipStMeasureInTotal);
			//配列(獲得計測用データ)
			string effectMeasureCoinJewels_json = JsonMapper.ToJson(EffectMeasureData.effectMeasureCoinJewels);
			//配列(課金購入計測用データ)
			string effectMeasureBillings_json = JsonMapper.ToJson(EffectMeasureData.effectMeasureBillings);
			//配列(売却計測用データ)
			string effectMeasureDinosaurSells_json = JsonMapper.ToJson(EffectMeasureData.effectMeasureDinosaurSells);
			//配列(研究計測用データ)
			string effectMeasureLabs_json = JsonMapper.ToJson(EffectMeasureData.effectMeasureLabs);
		    //配列(冒険計測用データ)
			string effectMeasureExplores_json = JsonMapper.ToJson(EffectMeasureData.effectMeasureExplores);
			//配列(獲得ゴール計測用データ)
			string effectMeasureGoals_json = JsonMapper.ToJson(EffectMeasureData.effctMeasureGoals);
			//配列(たまご孵化計測用データ)
			string effectMeasureEggs_json = JsonMapper.ToJson(EffectMeasureData.effectMeasureEggs);
			//恐竜火山招待情報記録
			string effectMeasureSummonDinosaures_json = JsonMapper.ToJson(EffectMeasureData.effectMeasureSummonDinosaures);
			//フェイスブック友達招待記録用
			string effectMeasureFacebookInvites_json = JsonMapper.ToJson(EffectMeasureData.effectMeasureFacebookInvites);
			
			memberShipStMeasureInTotal_json = ConvertCompressGZipBase64(memberShipStMeasureInTotal_json);
			effectMeasureCoinJewels_json = ConvertCompressGZipBase64(effectMeasureCoinJewels_json);
			effectMeasureBillings_json = ConvertCompressGZipBase64(effectMeasureBillings_json);
			effectMeasureDinosaurSells_json = ConvertCompressGZipBase64(effectMeasureDinosaurSells_json);
			effectMeasureLabs_json = ConvertCompressGZipBase64(effectMeasureLabs_json);
			effectMeasureExplores_json = ConvertCompressGZipBase64(effectMeasureExplores_json);
			effectMeasureGoals_json = ConvertCompressGZipBase64(effectMeasureGoals_json);
			effectMeasureEggs_json = ConvertCompressGZipBase64(effectMeasureEggs_json);
			effectMeasureSummonDinosaures_json = ConvertCompressGZipBase64(effectMeasureSummonDinosaures_json);
			effectMeasureFacebookInvites_json = ConvertCompressGZipBase64(effectMeasureFacebookInvites_json);

			memberShipStMeasureInTotal_json = WWW.EscapeURL(memberShipStMeasureInTotal_json);
			effectMeasureCoinJewels_json = WWW.EscapeURL(effectMeasureCoinJewels_json);
			effectMeasureBillings_json = WWW.EscapeURL(effectMeasureBillings_json);
			effectMeasureDinosaurSells_json = WWW.EscapeURL(effectMeasureDinosaurSells_json);
			effectMeasureLabs_json = WWW.EscapeURL(effectMeasureLabs_json);
			effectMeasureExplores_json = WWW.EscapeURL(effectMeasureExplores_json);
			effectMeasureGoals_json = WWW.EscapeURL(effectMeasureGoals_json);
			effectMeasureEggs_json = WWW.EscapeURL(effectMeasureEggs_json);
			effectMeasureSummonDinosaures_json = WWW.EscapeURL(effectMeasureSummonDinosaures_json);
			effectMeasureFacebookInvites_json = WWW.EscapeURL(effectMeasureFacebookInvites_json);

			formData.AddField("memberShipStMeasureInTotal", memberShipStMeasureInTotal_json);
			formData.AddField("effectMeasureCoinJewels", effectMeasureCoinJewels_json);
			formData.AddField("effectMeasureBillings", effectMeasureBillings_json);
			formData.AddField("effectMeasureDinosaurSells", effectMeasureDinosaurSells_json);
			formData.AddField("effectMeasureLabs", effectMeasureLabs_json);
			
			formData.AddField("effectMeasureExplores", effectMeasureExplores_json);
			formData.AddField("effectMeasureGoals", effectMeasureGoals_json);
			formData.AddField("effectMeasureEggs", effectMeasureEggs_json);
			formData.AddField("effectMeasureSummonDinosaures", effectMeasureSummonDinosaures_json);
			formData.AddField("effectMeasureFacebookInvites", effectMeasureFacebookInvites_json);
			
			//--
			int totalLength = 0;
			// totalLength and the query-style string built below are only logged; the request uses
			// formData, so editing them changes nothing sent.
			totalLength += memberShipStMeasureInTotal_json.Length;
			totalLength += effectMeasureCoinJewels_json.Length;
			totalLength += effectMeasureBillings_json.Length;
			totalLength += effectMeasureDinosaurSells_json.Length;
			totalLength += effectMeasureLabs_json.Length;
			
			totalLength += effectMeasureExplores_json.Length;
			totalLength += effectMeasureGoals_json.Length;
			totalLength += effectMeasureEggs_json.Length;
			totalLength += effectMeasureSummonDinosaures_json.Length;
			totalLength += effectMeasureFacebookInvites_json.Length;
			
			DebugPlayMode.Log("Logout  length:"+ totalLength);
			string now = string.Format("memberShipStMeasureInTotal={0}&effectMeasureCoinJewels={1}&effectMeasureBillings={2}&effectMeasureDinosaurSells={3}&effectMeasureLabs={4}&effectMeasureExplores={5}&effectMeasureGoals={6}&effectMeasureEggs={7}&effectMeasureSummonDinosaures={8}&effectMeasureFacebookInvites={9}",
					memberShipStMeasureInTotal_json,
					effectMeasureCoinJewels_json,
					effectMeasureBillings_json,
					effectMeasureDinosaurSells_json,
					effectMeasureLabs_json,
					
					effectMeasureExplores_json,
					
					effectMeasureGoals_json,
			        effectMeasureEggs_json,
					effectMeasureSummonDinosaures_json,
					effectMeasureFacebookInvites_json);
			DebugPlayMode.Log("Logout form:"+now);
		}catch(Exception e){
			DebugPlayMode.LogError("MakeEffectMeasureDataToDinosaurApi e:"+e);
			formData = null;
		}
		return formData;
	}
	
	//==================================================
	//
	// レスポンス解析
	//
	//==================================================

	/// <summary>
	/// Result the authentication player identifier.
	/// </summary>
	/// <returns>The authentication player identifier.</returns>
	/// <param name="www">Www.</param>
	private GameAuthentication.DinosaurApiAuthenticationResult resultAuthenticationPlayerId( WWW www )
	{
		// Turns one response into a result. A readable body with code 1 gives RECEV_OK plus the
		// mapped datas. Code n other than 1 gives AUTHENTICATION_PLAYER_ID_RECEV_ERROR with
		// message "DinosaurAPI error code:n". A null body keeps "DinosaurAPI down". For example,
		// {"code":3} yields that error with the message ending in 3, dinosaurApiId 0, nickName
		// null and status 0.
		bool dlFlag = false;
		string error_msg = "DinosaurAPI down";
		AuthenticationResult userdata = null;
        string dinosaurApiData = setDinosaurApiData(www);
        GameAuthentication.DinosaurApiAuthenticationResult doResult = new GameAuthentication.DinosaurApiAuthenticationResult();
	    
        try{
	          if(dinosaurApiData != null){
	              JSONObject json = new JSONObject(dinosaurApiData);
		          int code = (int)json.GetField("code").n;
		          DebugPlayMode.Log("code:"+code);

		          if(code == 1){
		              JSONObject datas = json.GetField("datas");
              	      // dlFlag is set only after mapping succeeds. An exception while reading code
              	      // or datas, or while mapping, is therefore reported as a failure carrying
              	      // the exception text.
              	      userdata = LitJson.JsonMapper.ToObject<AuthenticationResult>(datas.ToString());
			          dlFlag = true;
		          }else{
			          error_msg = "DinosaurAPI error code:"+code;
		          }
	          }
        }catch(Exception e){
	          error_msg = "not json data:"+e;
	          DebugPlayMode.Log("not json data:"+e);
		}
	    
		DApiAccessResult authentication_result = new DApiAccessResult();
		authentication_result.code = DApiAccessResult.EnumResult.AUTHENTICATION_PLAYER_ID_RECEV_ERROR;
		authentication_result.msg = error_msg;
		
		if(dlFlag){
			authentication_result.code = DApiAccessResult.EnumResult.RECEV_OK;
		}
		 
		doResult.msg = authentication_result;
		
		// userdata is non-null only on success, so these fields are copied only then.
		if(userdata != null){
		doResult.dinosaurApiId = userdata.id;
		doResult.nickName = userdata.nickName;
		doResult.status = userdata.status;
		}
		return doResult;
	}

    // iOS機種変アカウント認証
    public IEnumerator AuthenticationUIID(string uiid)
    {
	     // Looks up by uiid alone: regist is 0 and the nickname is empty. Retries and reporting
	     // follow the same three-attempt, five-second pattern as AuthenticationPlayerId.
	     int iRegist = 0;
	     GameAuthentication.DinosaurApiAuthenticationResult authentication_result = new GameAuthentication.DinosaurApiAuthenticationResult();

	     uiid = WWW.EscapeURL(uiid);
	     string url = string.Format(URL_GET_AUTHENTICATION_UIID, "https://dinosaur.example/dinosaurAPI/HttpRequestsGameAuthentication/", Util.osJudgment(), iRegist, string.Empty, uiid, PlatformManager.GetLocalCountryCode());
		 
		 DebugPlayMode.Log("url :"+url);
		 for(int i=0;i<3;i++){
	     	WWW www = new WWW( url );

	         // WWW終了待ち
	         yield return www;

	     	authentication_result = resultAuthenticationUIID(www);
	     
	     	if((int)authentication_result.msg.code == 0) break;

	     	// タイムタウト待機
	     	yield return new WaitForSeconds(5f);
	   }
	     
	   SendMsg(authentication_result);
    }
    // iOS機種変登録
    public IEnumerator AuthenticationUIID(string uiid, string nickName, bool regist)
    {
	     // regist becomes 1 or 0. uiid and nickName are escaped before the URL is built once and
	     // reused on every attempt.
	     int iRegist;
	
	     if(regist == false){
	     	iRegist = 0;
	     }else{
	     	iRegist = 1;
    	 }

	     uiid = WWW.EscapeURL(uiid);
	     nickName = WWW.EscapeURL(nickName);

	     GameAuthentication.DinosaurApiAuthenticationResult authentication_result = new GameAuthentication.DinosaurApiAuthenticationResult();
	 
	     string url = string.Format(URL_GET_AUTHENTICATION_UIID, "https://dinosaur.example/dinosaurAPI/HttpRequestsGameAuthentication/" , Util.osJudgment(), iRegist, nickName, uiid, PlatformManager.GetLocalCountryCode());
	     DebugPlayMode.Log("url :"+url);
	     for(int i=0;i<3;i++){
		    WWW www = new WWW( url );
	     
		    // WWW終了待ち
		    yield return www;

		    authentication_result = resultAuthenticationUIID(www);
	     
		    if((int)authentication_result.msg.code == 0) break;

		     // タイムタウト待機
		     yield return new WaitForSeconds(5f);
	    }
	     
	     SendMsg(authentication_result);
    }
    
    /// <summary>
    /// Result the authentication UIID.
    /// </summary>
    /// <returns>The authentication UIID.</returns>
    /// <param name="www">Www.</param>
    private GameAuthentication.DinosaurApiAuthenticationResult resultAuthenticationUIID( WWW www )
	{
		// Parses exactly as resultAuthenticationPlayerId does, differing only in the failure code
		// AUTHENTICATION_UIID_RECEV_ERROR; a change to response handling must be made in both.
		bool dlFlag = false;
		string error_msg = "DinosaurAPI down";
		AuthenticationResult userdata = null;
        string dinosaurApiData = setDinosaurApiData(www);
        GameAuthentication.DinosaurApiAuthenticationResult doResult = new GameAuthentication.DinosaurApiAuthenticationResult();
		
        try{
		      if(dinosaurApiData != null){
		          JSONObject json = new JSONObject(dinosaurApiData);
    	          int code = (int)json.GetField("code").n;
     	          DebugPlayMode.Log("code:"+code);

     	          if(code == 1){
		              JSONObject datas = json.GetField("datas");
              	      userdata = LitJson.JsonMapper.ToObject<AuthenticationResult>(datas.ToString());
     	              dlFlag = true;
                  }else{
     	              error_msg = "DinosaurAPI error code:"+code;
     	          }
              }
        }catch(Exception e){
	          error_msg = "not json data:"+e;
	          DebugPlayMode.Log("not json data:"+e);
        }
	    
		DApiAccessResult authentication_result = new DApiAccessResult();
		authentication_result.code = DApiAccessResult.EnumResult.AUTHENTICATION_UIID_RECEV_ERROR;
		authentication_result.msg = error_msg;
		
		if(dlFlag){
			authentication_result.code = DApiAccessResult.EnumResult.RECEV_OK;
		}

		doResult.msg = authentication_result;
		
		if(userdata != null){
		doResult.dinosaurApiId = userdata.id;
		doResult.nickName = userdata.nickName;
		doResult.status = userdata.status;
		}
		
		return doResult;
	}
    
    /// <summary>
    /// Sends the message.
    /// </summary>
    /// <param name="result">Result.</param>
    private void SendMsg( GameAuthentication.DinosaurApiAuthenticationResult result )
    {
	     // With no target object, the result is dropped silently. Otherwise Unity calls the method
	     // named receiveMethod on the scripts attached to gameObj, passing result as its one
	     // argument, and by default reports an error if none has that method.
	     if( gameObj != null )
	     {
		     gameObj.SendMessage( receiveMethod, result );
	     }
    }
}

}
