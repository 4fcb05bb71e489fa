/*
 * Reports whether the device can reach a network. When it cannot, it shows a retry alert again and
 * again until a connection exists, then raises tryAgainEvent. The alert flow uses the static
 * instance, so one must have woken first.
 */
using UnityEngine;

public class NetworkChecker : MonoBehaviour {
	
	static NetworkChecker networkChecker;
	
	public delegate void TryAgain();
	/// <summary>
	/// Starts with an empty handler so it can be raised with no subscribers.
	/// </summary>
	public static event TryAgain tryAgainEvent = ()=>{};
	
	public static bool openAlertView = false;
	
	void Awake()
	{
		if(!networkChecker)
		{
			networkChecker = gameObject.GetComponent<NetworkChecker>();
		}
		else
		{
			Destroy(this);
		}
	}
	
	
	public static bool CheckNetwork()
	{
		switch(Application.internetReachability)
		{
		case NetworkReachability.NotReachable:
			{
				return false;
			}
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			{
				return true;
			}
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			{
				return true;
			}
		// Any reachability value not listed counts as offline.
		default:
			{
				DebugPlayMode.LogError("Unknown network type");
				return false;
			}
		}
	}
	
	public static void AppearAlertView()
	{
		if(!openAlertView)
		{
			// The flag blocks a second alert while one is open; the handler removes itself on the
			// first click and then checks again.
			openAlertView=true;
			PlatformManager.NetworkErrorAlert(networkChecker.gameObject.name,"TryAgainButtonAction");
			EtceteraAndroidManager.alertButtonClickedEvent += networkChecker.AlertViewButtonAction;
		}
	}
	
	void TryAgainButtonAction()
	{
		openAlertView = false;
		if(!CheckNetwork())
		{
			AppearAlertView();
		}
		else
		{
			tryAgainEvent();
			DebugPlayMode.Log("Network Connection");
		}
	}
	
	void AlertViewButtonAction(string buttonName)
	{
		EtceteraAndroidManager.alertButtonClickedEvent-= networkChecker.AlertViewButtonAction;
		TryAgainButtonAction();
		
	}
}
