/*
 * Static record of whose world is being viewed. playerKind decides whether playerData reads and
 * writes DApiReceiverData.playerData or friendPlayerData, and both FRIEND and RANDOM_PLAYER map to
 * the friend slot. friendID, friendGameCenterID and currentEraID are plain static values kept
 * alongside it. Because all of this state is static, changing playerKind immediately changes what
 * every caller of playerData sees.
 */
using UnityEngine;

public class CurrentPlayer : MonoBehaviour {

	public enum PlayerKind {
		PLAYER,
		FRIEND,
		RANDOM_PLAYER
	}

	private static PlayerKind _playerKind = PlayerKind.PLAYER;
	public static PlayerKind playerKind { 
		get{ return CurrentPlayer._playerKind; }
		set{ CurrentPlayer._playerKind = value; }
	}
	
	private static int _friendID;
	public static int friendID { 
		get{ return CurrentPlayer._friendID; }
		set{ CurrentPlayer._friendID = value; }
	}
	
	private static string _friendGameCenterID;
	public static string friendGameCenterID { 
		get{ return CurrentPlayer._friendGameCenterID; }
		set{ CurrentPlayer._friendGameCenterID = value; }
	}
	
	private static int _currentEraID;
	public static int currentEraID { 
		get{ return CurrentPlayer._currentEraID; } 
		set{ CurrentPlayer._currentEraID = value; }
	}

	public static DinosaurLib.PlayerData playerData
	{
		get {
			return playerKind == PlayerKind.PLAYER ? DinosaurLib.DApiReceiverData.playerData : DinosaurLib.DApiReceiverData.friendPlayerData;
		}
		set {
			switch (playerKind) {
				case PlayerKind.PLAYER:
					DinosaurLib.DApiReceiverData.playerData = value;
					break;
				case PlayerKind.FRIEND:
				case PlayerKind.RANDOM_PLAYER:
					DinosaurLib.DApiReceiverData.friendPlayerData = value;
					break;
			}
		}
	}
	
	/// <summary>
	/// GetPlayerData and GetFriendPlayerData ignore playerKind. They are for callers that need one
	/// specific slot whoever is being viewed.
	/// </summary>
	public static DinosaurLib.PlayerData GetPlayerData(){
		return DinosaurLib.DApiReceiverData.playerData;
	}
	public static DinosaurLib.PlayerData GetFriendPlayerData(){
		return DinosaurLib.DApiReceiverData.friendPlayerData;
	}

	public static bool IsPlayer(){
		return playerKind == PlayerKind.PLAYER;
	}

	public static bool IsFriend(){
		return playerKind == PlayerKind.FRIEND;
	}
	
	public static bool IsRandomPlayer(){
		return playerKind == PlayerKind.RANDOM_PLAYER;
	}

	//フレンドのplayerDataが上書きされてしまっているのが原因と思われるが、フレンドへ出発をしようとして失敗する何らかの経路があるので
	//ここで初期化をする。
	public static void InitFriendPlayerData(){
		// Replaces the friend slot with a fresh PlayerData and discards what was stored there.
		// While playerKind is FRIEND or RANDOM_PLAYER, playerData then returns this new object.
		DinosaurLib.DApiReceiverData.friendPlayerData = new DinosaurLib.PlayerData();
	}

	/// <summary>
	/// Reads both slots directly, so both must be non-null when this is called.
	/// </summary>
	public static void CurrentPlayerDebug(){
		DebugPlayMode.Log("PlayerName = " + DinosaurLib.DApiReceiverData.playerData.playerName + ", FriendName = " + DinosaurLib.DApiReceiverData.friendPlayerData.playerName + "");
		DebugPlayMode.Log("[" + playerKind + ", ID:" + DinosaurLib.DApiReceiverData.playerData.playerNo + ", FriendID:" + DinosaurLib.DApiReceiverData.friendPlayerData.playerNo + "]");
		DebugPlayMode.Log("[Era Player:" + DinosaurLib.DApiReceiverData.playerData.nowEraId + ", Friend:" + DinosaurLib.DApiReceiverData.friendPlayerData.nowEraId + "]");
	}
}
