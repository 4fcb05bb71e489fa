/*
 * Debug panel for DinosaurLib's friend and gift server calls. Each OnGUI pass draws nine buttons.
 * A click builds a fresh DApiAccess carrying the name of a receiver method in this class, then
 * starts the matching coroutine. That coroutine gets playerId and, where needed,
 * friendGameCenterId, keyword or a hard-coded ID list. FriendSearchReceiver and
 * GetRamdomVisitPlayerReceiver cast the result's apiObjData to the type their call returns and log
 * its fields. FriendlistsReceiver only logs the code and msg.
 */
using UnityEngine;
using System.Collections.Generic;
using DinosaurLib;

public class FriendSample : MonoBehaviour {

		/// <summary>
		/// beeのファブ.
		/// </summary>
		public GameObject _bee = null;
		public int count = 0;
		
		/// <summary>
		/// 作ったBEEの数.
		/// </summary>
		public int _beeCount = 0;
		
		/// <summary>
		/// プレイヤーID.
		/// </summary>
		public int playerId = 1;
		
		/// <summary>
		/// フレンドゲームID.
		/// </summary>
		public string friendGameCenterId = "playerId_1";
		/// <summary>
		/// Search text passed to FriendSearch; edit it in the inspector to try other queries.
		/// </summary>
		public string keyword = "sampleuser";
		
		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start(){
		}

		void OnGUI(){
			GUI.Label( new Rect( 0, 100, 100, 20 ), "" + _beeCount );
			
			int speedY = 20;
			// Buttons start at y = 50 and step by 20, so the nine land at y = 50 through 210, each
			// 17 px tall.
			int startY = 50;
			int btnHeight = 17;
			
			if( GUI.Button( new Rect( 10, startY, 200, btnHeight ), "get friend player data" ) ){
				GetFriendPlayer();
			}
			startY += speedY;
			if ( GUI.Button(new Rect(10,startY, 200, btnHeight), "SetPlayerFriendLists")){
				SetPlayerFriendLists();
			}
			startY += speedY;
			if ( GUI.Button(new Rect(10,startY, 200, btnHeight), "GetPlayerFriendLists")){
				GetPlayerFriendLists();
			}
			startY += speedY;
			if ( GUI.Button(new Rect(10,startY, 200, btnHeight), "SetFriendPetition")){
				SetFriendPetition();
			}
			startY += speedY;
			if ( GUI.Button(new Rect(10,startY, 200, btnHeight), "SetFriendPetitionConfirm")){
				SetFriendPetitionConfirm();
			}
			startY += speedY;
			if ( GUI.Button(new Rect(10,startY, 200, btnHeight), "GetReceiveGift")){
				GetReceiveGift();
			}
			startY += speedY;
			if ( GUI.Button(new Rect(10,startY, 200, btnHeight), "SetSendGift")){
				SetSendGift();
			}
			startY += speedY;
			if ( GUI.Button(new Rect(10,startY, 200, btnHeight), "GetRamdomVisitPlayerId")){
				GetRamdomVisitPlayerId();
			}
			startY += speedY;
			if ( GUI.Button(new Rect(10,startY, 200, btnHeight), "FriendSearch")){
				FriendSearch();
				DebugPlayMode.Log("--------------------------------------------------");
			}
		}
		
		protected void SetPlayerFriendLists(){
			
			// Ten fixed IDs, game_id_21 through game_id_30, are sent together as one list in a
			// single request.
			List<string> gameCenterID = new List<string>();
			gameCenterID.Add("game_id_21");
			gameCenterID.Add("game_id_22");
			gameCenterID.Add("game_id_23");
			gameCenterID.Add("game_id_24");
			gameCenterID.Add("game_id_25");
			gameCenterID.Add("game_id_26");
			gameCenterID.Add("game_id_27");
			gameCenterID.Add("game_id_28");
			gameCenterID.Add("game_id_29");
			gameCenterID.Add("game_id_30");
			
			// The receiver name must match a method of this class. FriendlistsReceiver handles all
			// seven friend-list, petition and gift calls.
			DApiAccess dapi = new DApiAccess( this.gameObject, "FriendlistsReceiver" );
			
			StartCoroutine( dapi.SetPlayerFriendLists(playerId, gameCenterID) );
		}
		
		protected void GetFriendPlayer(){
			
			DApiAccess dapi = new DApiAccess( this.gameObject, "FriendlistsReceiver" );
			// Same status call as ServerRecev in DataSaveReadSample, but with the flag set to
			// true.
			StartCoroutine(dapi.GetPlayerStatusData(playerId,true) );
		}
		
		protected void GetPlayerFriendLists(){
			DApiAccess dapi = new DApiAccess( this.gameObject, "FriendlistsReceiver" );
			StartCoroutine(dapi.GetPlayerFriendLists(playerId) );
		}
		
		protected void SetFriendPetition(){
			DApiAccess dapi = new DApiAccess( this.gameObject, "FriendlistsReceiver" );
			StartCoroutine(dapi.SetFriendPetition(playerId, friendGameCenterId) );
		}
		
		protected void SetFriendPetitionConfirm(){
			DApiAccess dapi = new DApiAccess( this.gameObject, "FriendlistsReceiver" );
			// Two fixed IDs are confirmed together in one request.
			List<string> participationId = new List<string>();
			participationId.Add( "abcd_player_test" );
			participationId.Add( "abc" );
			StartCoroutine(dapi.SetFriendPetitionConfirm(playerId, participationId) );
		}
				
		protected void GetReceiveGift()
		{
			DApiAccess dapi = new DApiAccess( this.gameObject, "FriendlistsReceiver" );
			StartCoroutine(dapi.GetReceiveGift(playerId) );
		}
		
		protected void SetSendGift()
		{
			DApiAccess dapi = new DApiAccess( this.gameObject, "FriendlistsReceiver" );
			StartCoroutine(dapi.SetSendGift(6, playerId) );
		}
				
		protected void GetRamdomVisitPlayerId()
		{
			DApiAccess dapi = new DApiAccess( this.gameObject, "GetRamdomVisitPlayerReceiver" );
			StartCoroutine(dapi.GetRamdomVisitPlayerId(playerId, 0) );
		}
		protected void FriendSearch(){
			// FriendSearch has its own receiver because its result carries a list of
			// PlayerFriendData to print.
			DApiAccess dapi = new DApiAccess( this.gameObject, "FriendSearchReceiver" );
			StartCoroutine(dapi.FriendSearch(playerId, keyword) );			
		}
		protected void FriendSearchReceiver(DApiAccessResult p ){
			string ln = string.Format("MFailReceiver code:{0} p:{1}", p.code, p.msg);
			DebugPlayMode.Log(ln);
			// Explicit cast: a null apiObjData passes through and is skipped by the check below,
			// but an object of any other type throws InvalidCastException.
			List<PlayerFriendData> ret = (List<PlayerFriendData>)p.apiObjData;
			
			if( ret != null ){
				foreach(PlayerFriendData friendData in ret){
					ln = string.Format("playerFriendData friendId:{0} friendName:{1}", friendData.friendId, friendData.friendName);
					DebugPlayMode.Log(ln);
				}
			}
		}
		
		protected void FriendlistsReceiver(DApiAccessResult p ){
			string ln = string.Format("MFailReceiver code:{0} p:{1}", p.code, p.msg);
			DebugPlayMode.Log(ln);
		}
		
		protected void GetRamdomVisitPlayerReceiver(DApiAccessResult p ){
			string ln = string.Format("MFailReceiver code:{0} p:{1}", p.code, p.msg);
			DebugPlayMode.Log(ln);
			// Same cast rule as in FriendSearchReceiver: null is skipped, and any other type
			// throws.
			RandomVisitData ret = (RandomVisitData)p.apiObjData;
			
			if( ret != null ){
				ln = string.Format("GetRamdomVisitPlayerReceiver visitPlayerid:{0} gamecenterID:{1}", ret.playerId, ret.gameCenterId);
				DebugPlayMode.Log(ln);
			}
		}
	}
