/*
 * Test screen for the player authentication flow in DinosaurLib. On start it logs the first-login
 * check, marks login done and requests the dinosaur master. OnGUI then offers one column of
 * buttons. The authentication and duplicate-removal buttons each start a GameAuthentication
 * coroutine bound to the receiver name MReceiver. Logout first fills the static EffectMeasureData
 * totals and lists with fixed sample values, then starts the logout coroutine with logoutMsg as
 * receiver, then calls EffectMeasureData.dinosaurClear. The public identity fields supply every id
 * and nickname sent.
 */
using UnityEngine;
using System.Collections;
using DinosaurLib;
using System.Collections.Generic;

public class LoginSample : MonoBehaviour {

	public GameObject _bee;
	public int count;
	public int _beeCount = 0;

	/// <summary>
	/// Passed only as the last argument of the registering AuthenticationPlayerId call.
	/// </summary>
	public bool init = false;	// GameCenterが存在しない場合

	/// <summary>
	/// uiid is sent by every authentication call and by Logout; gameCenterId by the player-id and
	/// DelDuplePlayerInfo calls; nickname only by the two registering calls; playerId only by
	/// Logout.
	/// </summary>
	public string gameCenterId = "gamecenterId_719";
	public string uiid = @"uiid_1";

	public string nickname = @"nickname_1123";
	public int playerId = 1;

	// Use this for initialization
	void Start () {
		// The check is logged before SetLoginOk runs, so the logged value is the state before this
		// start marks login.
		DebugPlayMode.Log("CheckFirstLogin  result:" + GameAuthentication.CheckFirstLogin());
		GameAuthentication.SetLoginOk();

		// The receiver name logoutMsg is reused here, so the master-data result is logged by the
		// same method as the logout result.
		DApiAccess apiAccess = new DApiAccess (this.gameObject, @"logoutMsg");
		StartCoroutine(apiAccess.GetDinosaurMstInfo());

		// A local sample object; a2 joins a regular literal, an escaped double quote and a
		// verbatim single space, giving text that contains @, ', &, / and one double quote.
		aaa n2 = new aaa() ;
		n2.a1 = 100;
		n2.a2 = "@  ' &  / " + "\"" + @" ";
	}
	
	/// <summary>
	/// Single column at x=10, 200 wide: top starts at 50 and steps by 20, so the eight buttons sit
	/// at y=50 through y=190.
	/// </summary>
	void OnGUI () {
		GUI.Label(new Rect(0,100,100,20),string.Empty + _beeCount);

		int TYUKAN = 20;
		int top = 50;
		int height = 17;

		if (GUI.Button (new Rect (10, top, 200, height), "AuthenticationUIID"))
		{
			AuthenticationUIID();
		}

		top += TYUKAN;
		if (GUI.Button (new Rect (10, top, 200, height), "AuthenticationUIID regist"))
		{
			// The separator is logged as soon as StartCoroutine returns, which is after the
			// coroutine's first step, so whatever the coroutine does after its first yield appears
			// after this line.
			AuthenticationUIID_2();
			DebugPlayMode.Log("--------------------------------------------------");
		}

		top += TYUKAN;
		if (GUI.Button (new Rect (10, top, 200, height), "AuthenticationPlayerId"))
		{
			AuthenticationPlayerId ();
			DebugPlayMode.Log("--------------------------------------------------");
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (10, top, 200, height), "AuthenticationPlayerId regist"))
		{
			AuthenticationPlayerId_2();
			DebugPlayMode.Log("--------------------------------------------------");
		}
		top += TYUKAN;
		if (GUI.Button (new Rect (10, top, 200, height), "DelDuplePlayerInfo"))
		{
			DelDuplePlayerInfo();
			DebugPlayMode.Log("--------------------------------------------------");
		}



		top += TYUKAN;
		if (GUI.Button (new Rect (10, top, 200, height), "logout"))
		{

			logout();
			DebugPlayMode.Log("--------------------------------------------------");
		}

		top += TYUKAN;
		if (GUI.Button (new Rect (10, top, 200, height), "machine test"))
		{
			// ReceiveData yields null once, so this coroutine ends on the next frame.
			StartCoroutine(ReceiveData());
			DebugPlayMode.Log("--------------------------------------------------");
		}

		top += TYUKAN;
		if (GUI.Button (new Rect (10, top, 200, height), "j test"))
		{
			List<EffectMeasureExplore> a1 = new List<EffectMeasureExplore>() ;

			// Round-trips through LitJson: a1 is empty, so json is an empty JSON array and n1
			// comes back with Count 0; the null check below only runs once a1 is given entries.
			string json = LitJson.JsonMapper.ToJson(a1);
			List<EffectMeasureExplore> n1 = LitJson.JsonMapper.ToObject<List<EffectMeasureExplore>>(json);
			for (int i= 0 ; i < n1.Count ;i++)
			{
				if (n1[i] == null)
				{
					int m = 0;
				}
			}
			DebugPlayMode.Log("--------------------------------------------------");
		}



	}

	//------------------------------------------------------------------
	//------------------------------------------------------------------
	// AuthenticationUIID
	//------------------------------------------------------------------
	void AuthenticationUIID()
	{
		// Each click builds its own GameAuthentication bound to this GameObject and the receiver
		// name MReceiver, whose parameter is GameAuthentication.DinosaurApiAuthenticationResult.
		GameAuthentication auth = new GameAuthentication(this.gameObject, "MReceiver");
		StartCoroutine (auth.AuthenticationUIID(uiid));
	}

	//------------------------------------------------------------------
	// AuthenticationUIID 新規登録
	//------------------------------------------------------------------
	void AuthenticationUIID_2()
	{
		GameAuthentication auth = new GameAuthentication(this.gameObject, "MReceiver");
		// The overload with nickname and true is the registering variant the button label refers
		// to; the plain AuthenticationUIID call sends uiid only.
		StartCoroutine (auth.AuthenticationUIID(uiid,nickname,true));
	}

	//------------------------------------------------------------------
	// AuthenticationPlayerId
	//------------------------------------------------------------------
	void AuthenticationPlayerId()
	{
		GameAuthentication auth = new GameAuthentication(this.gameObject, "MReceiver");
		StartCoroutine (auth.AuthenticationPlayerId(gameCenterId, uiid, true));
	}

	//------------------------------------------------------------------
	// AuthenticationPlayerId 新規登録
	//------------------------------------------------------------------
	void AuthenticationPlayerId_2()
	{
		GameAuthentication auth = new GameAuthentication(this.gameObject, "MReceiver");
		// Adds nickname, true and the init field to the arguments of the plain
		// AuthenticationPlayerId call.
		StartCoroutine (auth.AuthenticationPlayerId(gameCenterId, uiid, nickname, true, init));

	}

	//------------------------------------------------------------------
	// DelDuplePlayerInfo
	//------------------------------------------------------------------
	void DelDuplePlayerInfo()
	{
		GameAuthentication auth = new GameAuthentication(this.gameObject, "MReceiver");
		StartCoroutine (auth.DelDuplePlayerInfo(gameCenterId, uiid));
	}


	//------------------------------------------------------------------
	// ログアウト
	//------------------------------------------------------------------
	void logout()
	{
		// logoutMsg takes a DApiAccessResult, not the authentication result type that MReceiver
		// uses.
		GameAuthentication auth = new GameAuthentication(this.gameObject, "logoutMsg");

		// Writes indices 0 to 2, so the coins and foods arrays must already hold at least three
		// elements, or an IndexOutOfRangeException is thrown.
		EffectMeasureData.memberShipStMeasureInTotal.coins [0] = 1000;
		EffectMeasureData.memberShipStMeasureInTotal.coins [1] = 1001;
		EffectMeasureData.memberShipStMeasureInTotal.coins [2] = 1002;

		EffectMeasureData.memberShipStMeasureInTotal.foods [0] = 2000;
		EffectMeasureData.memberShipStMeasureInTotal.foods [1] = 2001;
		EffectMeasureData.memberShipStMeasureInTotal.foods [2] = 2002;	

		EffectMeasureData.memberShipStMeasureInTotal.jewels = 3001;	

		// Entries are appended with Add, so each click adds 47 records in total: 20 plus 5 coin
		// and jewel records, 5 billing, 2 lab, 5 explore and 10 sell records. Within a loop the
		// value grows with i, e.g. expenditure 200 to 219 here and 2000 to 2004 below.
		for (int i = 0; i < 20; i++) 
		{
			EffectMeasureCoinJewel n1 = new EffectMeasureCoinJewel ();
			n1.buyMstId = 2;
			n1.category1 = 1;
			n1.category2 = 3;
			n1.currency = 1;
			n1.eraId = 1;
			n1.expenditure = 200 + i;
			// DateTime.Now is local time, and each record takes its own reading as the loop runs.
			n1.actDateTime = System.DateTime.Now;

			EffectMeasureData.effectMeasureCoinJewels.Add(n1);
		}
		for (int i = 0; i < 5; i++) 
		{
			EffectMeasureCoinJewel n1 = new EffectMeasureCoinJewel ();
			n1.buyMstId = 10;
			n1.category1 = 2;
			n1.category2 = 6;
			n1.currency = 2;
			n1.eraId = 2;
			n1.expenditure = 2000 + i;
			n1.actDateTime = System.DateTime.Now;

			EffectMeasureData.effectMeasureCoinJewels.Add(n1);
		}


		for (int i = 0; i < 5; i++) 
		{
			EffectMeasureBilling n1 = new EffectMeasureBilling();
			n1.eraId =1;
			n1.itemMstId = 3;
			// values run from 4000 to 4004.
			n1.values = 4000 + i;
			n1.actDateTime = System.DateTime.Now;
			EffectMeasureData.effectMeasureBillings.Add(n1);
		}

		for (int i = 0; i < 2; i++) 
		{
			EffectMeasureLab n1 = new EffectMeasureLab ();
			n1.baseADinosaurMasId = 11;
			n1.baseBDinosaurMasId = 12;
			// The results are 13 and 14 across the two iterations.
			n1.resultDinosaurMasId = 13 + i;
			n1.actDateTime = System.DateTime.Now;
			EffectMeasureData.effectMeasureLabs.Add(n1);
		}


		for (int i = 0; i < 5; i++) 
		{
			EffectMeasureExplore n2 = new EffectMeasureExplore ();
			n2.baseDinosaurMasId = 22;
			n2.haveResultAwesomeDinosaur = 5;
			n2.haveResultGoodDinosaur =6;
			n2.haveResultGreatDinosaur = 7;
			n2.kind = 2;
			n2.resultAwesomeDinosaurMasId =11;
			n2.resultGoodDinosaurMasId = 12;
			n2.resultGreatDinosaurMasId = 13;
			// resultDinosaurMasId runs from 80 to 84, while every other field is the same in all
			// five records.
			n2.resultDinosaurMasId = 80 + i;
			n2.actDateTime = System.DateTime.Now;
			EffectMeasureData.effectMeasureExplores.Add(n2);		
		}

		for (int i = 0; i < 10; i++) 
		{
			EffectMeasureDinosaurSell n2 = new EffectMeasureDinosaurSell();
			n2.masterId = 5;
			n2.level = 2;
			n2.actDateTime = System.DateTime.Now;

			EffectMeasureData.effectMeasureDinosaurSells.Add(n2);	
		}


		// StartCoroutine runs Logout up to its first yield and returns; dinosaurClear on the next
		// line then runs in the same frame, so any later step of Logout executes after it.
		StartCoroutine(auth.Logout(playerId,uiid));
		EffectMeasureData.dinosaurClear();
	}



	//------------------------------------------------------------------
	//------------------------------------------------------------------
	// machine test
	//------------------------------------------------------------------
	IEnumerator ReceiveData ()
	{
		yield return null;
	}

	//------------------------------------------------------------------
	// REST用 API レシーバ sample
	//------------------------------------------------------------------
	void MReceiver(GameAuthentication.DinosaurApiAuthenticationResult result)
	{
		// Logs five fields, one per line; result.msg must be non-null because both msg.code and
		// msg.msg are read.
		DebugPlayMode.Log("result id:" + result.dinosaurApiId);
		DebugPlayMode.Log("result nickName:" + result.nickName);
		DebugPlayMode.Log("result status:" + result.status);
		DebugPlayMode.Log("result msg.code:" + result.msg.code);
		DebugPlayMode.Log("result msg.msg:" + result.msg.msg);
	}
	//------------------------------------------------------------------
	// ログアウトレシーバ
	//------------------------------------------------------------------
	void logoutMsg(DApiAccessResult p)
	{
		// Shared by the master request in Start and by logout, so both results use this same
		// format.
		string message = string.Format ("MasterInitMapInfoReceiver code:{0} mgs:{1} data{2}:", p.code, p.msg, p.apiObjData);
		DebugPlayMode.Log(message);
	}

	public class aaa
	{
		public int a1;
		public string a2;
	}

}
