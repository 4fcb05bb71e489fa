/*
 * When a press is released, sends AdjustPosition to the configured object so its slide controller
 * can settle the panel.
 */
using UnityEngine;

public class SlideControlSender : MonoBehaviour {
	
	[SerializeField]
	private	GameObject			_slideController																;
	
	#region unity methods
	
	private void OnPress (bool isDown)
	{
    	if (!isDown)
    	{
			_slideController.SendMessage("AdjustPosition");
		}
	}
	#endregion
}
