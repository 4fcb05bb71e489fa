/*
 * Keeps a game clock by fetching a UTC time from a remote API and adding the seconds counted each
 * frame since that fetch; until a fetch succeeds, the clock returns a placeholder date in
 * DEFAULT_YEAR. Awake adds a DApiAccess component, registers ReceiverDinosaurApiPstTime by name as
 * its callback, and starts the request. Resuming from pause requests the time again. Per-era last
 * play times are stored in shared player data and compared against this clock. StartCheckGoal runs
 * a loop that reports play-time counts to goals and achievements every 15 seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using DinosaurLib;

/// \brief 連続プレイ時間と累計プレイ時間をカウントするスクリプトです。<br>

/// 毎フレーム経過時間を加算し、15秒ごとにゴールと実績の判定を行います<br>
/// 外部APIで取得した時間に経過秒数を加算して現在時刻を求めます<br>

public class DinoDateTime: MonoBehaviour
{
	public const int DEFAULT_YEAR = 2000;
	private static System.DateTime pstTime;
	/// \brief 定数です 1秒あたりのTick数です。
	public const long NANO = 10000000L;

	DApiAccess dApiAct;

    /// <summary>
    /// Seconds since the last successful time fetch; static, so it is shared by every instance and
    /// by the static time methods.
    /// </summary>
    private static float deltaTimeCnt=0;
	/// <summary>
	/// Seconds not yet reported by CheckTimeGoal; only the whole seconds are taken out of it.
	/// </summary>
	private static float totalTime;

	private int retryCnt;
    /// \brief 時間を取得できたかどうかのフラグです。リモートAPIでの時間が取れていないときにはfalseです。
    public static bool getFlag { get; private set;}
	
	/// \brief 初期化すると初期化時間で初期化します。
	public DinoDateTime(){
		pstTime = new System.DateTime(DEFAULT_YEAR,1,1);
		retryCnt = 0;
	}
	
	
	
	void Awake()
	{
		getFlag = false;
		string log = String.Format( "Awake Time.deltaTime{0}", Time.deltaTime );
		DebugPlayMode.Log( log );

		dApiAct = gameObject.AddComponent<DApiAccess>();
		dApiAct.SetSendMsg( this.gameObject, "ReceiverDinosaurApiPstTime" );
		StartCoroutine( dApiAct.GetUtcDateTime() );
	
	}
	
	void OnApplicationPause( bool pause )
	{
		if( !pause )
		{
			if( dApiAct != null ){
				StartCoroutine( dApiAct.GetUtcDateTime() );
			}
			
		}else{
			getFlag = false;
		}
		
		string log = String.Format( "DinoDateTime OnApplicationPause pause[{0}] datetime[{1}]",pause,pstTime );
		DebugPlayMode.Log( log );
	}
	/// \fn public static DateTime GetDinosaurPstTime()
	/// \brief 日時情報を取る
	/// <returns>The dinosaur pst time.</returns>
	/// \param NONE
	public static DateTime GetDinosaurPstTime()
	{
		// Before any successful fetch, the placeholder is returned without the elapsed seconds, so
		// its year stays exactly DEFAULT_YEAR.
		if ( pstTime.Year == DEFAULT_YEAR ) {
			return pstTime;
		}	
		return pstTime.AddSeconds ( deltaTimeCnt );


	}
    /// \fn DayChange(DateTime latestTime, DateTime oldTime)
    /// \brief 日付が変わったかどうかを判定する
    /// <returns>日付が異なる場合はtrue.</returns>
    /// \param 最新の日時と以前の日時
    public static bool DayChange(DateTime latestTime, DateTime oldTime) {
		// Time of day is dropped before subtracting, so 23:59 and 00:01 on the next day give Days
		// = 1 and return true. A negative difference also returns true.
		DateTime latestDay = new DateTime ( latestTime.Year, latestTime.Month, latestTime.Day );
		DateTime oldDay = new DateTime ( oldTime.Year, oldTime.Month, oldTime.Day );
		TimeSpan dateWithTime = latestDay - oldDay;
		int diffDay = dateWithTime.Days;
		
		if ( diffDay != 0 ) {
			return true;
		}
		return false;
		
	}
	/// \fn private void ReceiverDinosaurApiPstTime( DApiAccessResult p )
	/// \brief 時間情報を取得し変数にセットする
	/// <returns>NONE.</returns>
	/// \param DinosaurLibの取得結果
	private void ReceiverDinosaurApiPstTime( DApiAccessResult p ){
		string log = String.Format( "ReceiverDinosaurApiPstTime code:{0} msg:{1} utcTime:{2}", p.code, p.msg, GetDinosaurPstTime() );
		DebugPlayMode.Log( log );
		// Code 0 means success: the API time becomes the new base and the frame counter restarts
		// from it.
		if( 0 == ( int )p.code ){
			pstTime = ( DateTime )p.apiObjData;
			deltaTimeCnt = 0;
			getFlag = true;
		}else
		{
			// retryCnt only grows, so after three failed attempts the request is no longer
			// restarted.
			if( 3 > retryCnt)
			{
				log = String.Format( "ReceiverDinosaurApiPstTime retryCnt:{0}",retryCnt );
				StartCoroutine( dApiAct.GetUtcDateTime() );
			}else
			{
				log = String.Format( "ReceiverDinosaurApiPstTime faild" );
			}
			
			DebugPlayMode.Log( log );
			retryCnt++;
		}
	}
	/// \fn public static float GetDeltaRestartTime( int eraId )
	/// \brief 指定時代の前回プレイ時刻からの経過秒数を取得する
	/// <returns>経過秒数。前回プレイ時刻が無い場合は0.</returns>
	/// \param 時代ID
    public static float GetDeltaRestartTime(int eraId)
	{
		// The array holds three eras indexed by eraId - 1, so eraId must be 1 to 3.
		if( DinosaurLib.DApiReceiverData.playerData.lastPlayTime == null )
		{
			DinosaurLib.DApiReceiverData.playerData.lastPlayTime = new DateTime[3];
		}

		// A DateTime that was never set converts to binary 0, and in that case 0 seconds is
		// returned.
		if( DinosaurLib.DApiReceiverData.playerData.lastPlayTime[eraId -1].ToBinary() != 0L )
		{
			float restartTotalTime = ( float )( GetDinosaurPstTime() - ( DateTime )DinosaurLib.DApiReceiverData.playerData.lastPlayTime[eraId-1] ).TotalSeconds;
			DebugPlayMode.LogWarning( "restartTotalTime="+restartTotalTime );
			return restartTotalTime;
		}
		
		DebugPlayMode.LogWarning( "restartTotalTime Not Found" );
		return 0;
	}	
	/// \fn public static void SetLastPlayTime(int eraId)
	/// \brief 現行の時間情報を変数にセットする
	/// <returns>NONE.</returns>
	/// \param 時代ID
    public static void SetLastPlayTime(int eraId) {
		if (DinosaurLib.DApiReceiverData.playerData.lastPlayTime == null) {
			DinosaurLib.DApiReceiverData.playerData.lastPlayTime = new DateTime[3];
		}
		DinosaurLib.DApiReceiverData.playerData.lastPlayTime[eraId-1] = GetDinosaurPstTime();
		
	}

	void Update()
	{
		deltaTimeCnt += Time.deltaTime * 1f;
		totalTime += Time.deltaTime;
	}

    public void StartCheckGoal()
    {
        StartCoroutine(CheckTimeGoal());
    }
	public static IEnumerator CheckTimeGoal()
	{
		while ( true )
		{	
			yield return new WaitForSeconds ( 15.0f );	
			// Reports whole seconds and keeps the fraction. For example, with totalTime = 15.7, 15
			// is reported and 0.7 is carried into the next 15-second cycle.
			if ( totalTime > 1.0 ) {
				long cnt = ( int )totalTime;
				GoalsDirector.CheckGoal (  GoalsDirector.GOAL_TYPE.NUM_TOTAL_PLAYTIME, 0, cnt );
				cnt = ( int )deltaTimeCnt;
				GoalsDirector.CheckGoal ( GoalsDirector.GOAL_TYPE.NUM_PLAYTIME_CONTINUTY, 0, cnt );
				//ゲームセンター対応 20150429
				cnt = ( int )totalTime;
				UnityGameCenter.CheckAchievement(  GoalsDirector.GOAL_TYPE.NUM_TOTAL_PLAYTIME, 0, cnt );
				cnt = ( int )deltaTimeCnt;
				UnityGameCenter.CheckAchievement( GoalsDirector.GOAL_TYPE.NUM_PLAYTIME_CONTINUTY, 0, cnt );
				totalTime -= ( int )totalTime;
			}
			
		}
	}
void OnDestroy() {
	print ("Script was destroyed");
}
}
