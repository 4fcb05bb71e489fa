/*
 * Test behaviour that calls AndroidBinding.setRegistUrl(1) and gcmRegiste on start, then draws two
 * buttons that set or cancel a local notification from the inspector fields msg, second and key.
 */
using UnityEngine;

public class AndroidBindSample : MonoBehaviour {
	
	public string msg = "oreha zyaiann";
	public string key = "ab123";
	public int second = 10;
	
	void Start () {
		AndroidBinding.setRegistUrl(1);
		AndroidBinding.gcmRegiste();
	}
	
	void OnGUI()
	{
		int buttonWidth  = 45 ;
		int buttonHeight = 0;
		int height = 40;
		int left   = 10;
		int width  = 200;
		
		// Each button sits 45 pixels below the one before it, so the first is at y=45 and the
		// second at y=90.
		buttonHeight+=buttonWidth;
		if (GUI.Button(new Rect(left, buttonHeight, width, height), "UnitySetLocalNotification")) 
		{
			UnitySetLocalNotification();
		}
				
		buttonHeight+=buttonWidth;
		if (GUI.Button(new Rect(left, buttonHeight, width, height), "UnityCancelLocalNotification")) 
		{
			UnityCancelLocalNotification();
		}
	}
	
	void UnitySetLocalNotification()
	{
		AndroidBinding.UnitySetLocalNotification(msg, second, key);
	}
	
	void UnityCancelLocalNotification()
	{
		AndroidBinding.UnityCancelLocalNotification(key);
	}
}
