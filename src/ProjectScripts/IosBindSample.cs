/*
 * Test screen for iOS-side features. Start logs the device UIID and registers for remote
 * notification types through a DApiAccess component. Two buttons then schedule or cancel a local
 * notification using the public msg, second and key fields.
 */
using UnityEngine;
using DinosaurLib;

public class IosBindSample : MonoBehaviour {
	int counter;
	protected TextMesh tm;
	
	protected DApiAccess dapi;
	
	private string uiid = string.Empty;
	
	//通知に出すメッセージ
	public string msg = "oreha zyaiann";
	
	//通知を識別するためのキー
	public string key = "ab123";
	
	//何秒後に通知を出すか
	public int	second = 10;
	
	// Use this for initialization
	void Start()
	{
		uiid = PlatformManager.GetUIID();
		DebugPlayMode.Log("uiid=" + uiid);
		
		dapi = this.gameObject.AddComponent<DApiAccess> ();
		dapi.SetRegisterForRemoteNotificationTypes ();
	}
	
	
	protected void ApplicationCallback(string msg)
	{
		DebugPlayMode.Log("ApplicationCallback msg=" + msg);
	}
	
	void OnGUI() {
		
		int speedY = 45;
		int startY = 0;
		int btnHeight = 40;
		
		int startX = 10;
		int btnW = 200;
		
		GUI.Label( new Rect( startX, startY, btnW, btnHeight ), "" + uiid );
		
		startY += speedY;
		if ( GUI.Button(new Rect(startX,startY, btnW, btnHeight), "UnitySetLocalNotification" ) ){
			UnitySetLocalNotification();
		}
		
		startY += speedY;
		if ( GUI.Button(new Rect(startX,startY, btnW, btnHeight), "UnityCancelLocalNotification" ) ){
			UnityCancelLocalNotification();
		}
	}
	
	//ローカル通知を登録する
	private void UnitySetLocalNotification() {
		// Schedules msg to appear second seconds from now under key. The cancel below finds it by
		// the same key, so changing key between the two calls leaves the earlier notification in
		// place.
		IosBinding.UnitySetLocalNotification( msg, second, key );
	}
	
	//ローカル通知を解除する
	private void UnityCancelLocalNotification(){
		IosBinding.UnityCancelLocalNotification( key );
	}
	
	void OnApplicationPause(bool pause) {
		DebugPlayMode.Log("OnApplicationPause pause=" + pause);
	}
	
	// Update is called once per frame
	void Update()
	{
		counter++;
	}
}
