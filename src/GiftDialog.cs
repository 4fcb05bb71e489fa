/*
 * Shows the name of the friend who sent a gift; each Initialize call also adds one jewel locally
 * and reports the receive-gift goal and achievement.
 */
using UnityEngine;
using DinosaurLib;

public class GiftDialog : Dialog {
	
	[SerializeField]
	private UILabel _word;
	
   	public void Initialize(GiftReceiveData data){
		SetAnchorCamera(Page_Kind.MAIN);
		_word.text = string.Format(Localization.instance.Get("GiftDialogFormat"),data.friendName);
		DApiReceiverData.playerData.statusInfo.jewels++;
		GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.RECEIVE_A_GIFT_FROM_FRIEND, 0, 1);
		UnityGameCenter.CheckAchievement(GoalsDirector.GOAL_TYPE.RECEIVE_A_GIFT_FROM_FRIEND, 0, 1);
	}
}
