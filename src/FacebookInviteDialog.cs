/*
 * Builds a selectable list of friends to invite and sends an app request to the chosen ones, with
 * at most 50 picks. Initialize resets the shared selection and the static instance, then starts a
 * coroutine. The coroutine waits for friend data and clones rows from a template, 30 friends per
 * page, skipping friends already sent to. AddSendFriendList and RemoveSendFriendList are static
 * and reach the dialog through the static instance, so Initialize must run first. SendReceiver
 * passes the selected ids to the parent dinosaur, records the count and closes the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookInviteDialog : Dialog {
	
	public FacebookFriendList listSample;
	
	public UIGrid grid;
	
	public UILabel sendCount;
	
	public GameObject moreButton;

	/// <summary>
	/// Static and shared by every instance; Initialize replaces it with an empty list each time the
	/// dialog opens.
	/// </summary>
	private static List<FacebookFriendList> sendFriendIdLists;
	
	/// <summary>
	/// Set by Initialize; the static add and remove methods refresh the labels through it.
	/// </summary>
	public static FacebookInviteDialog facebookInviteDialog;
	
	private SummonerDinosaur dinosaur;
	
	public ButtonBase unselect;
	
	/// <summary>
	/// Index of the next friend to build a row for; it grows by 30 per page and is clamped to the
	/// friend count.
	/// </summary>
	private int makeCount = 0;
	
	public void Initialize(SummonerDinosaur parent){
		sendFriendIdLists = new List<FacebookFriendList>();
		facebookInviteDialog = this;
		dinosaur = parent;
		SetAnchorCamera(Page_Kind.SUMMONER);
		StartCoroutine(MakeFriendList());
	}

    public void ButtonMessageReceiver(string buttonName)
    {
		switch(buttonName){
			case "login" :
				break;
			case "unselect":
				UnselectAction();
				break;
			case "send":
				SendAction();
				break;
			case "more":
				ShowMore30Frined();
				break;
		}
    }
	
	private IEnumerator MakeFriendList(){
		// Polls once per frame until the friend data flag is set.
		while(!SummonerGUI.getFrinedData)
			yield return 0;
		PlatformManager.FinishLoading();
		if(SummonerGUI.frinedDataList != null){
			// Covers at most 30 friends from makeCount: with 45 friends the first call covers
			// 0–29, and the second covers 30–44, then breaks at 45.
			for(int i = makeCount;i < makeCount+30;i++){
				if(i >= SummonerGUI.frinedDataList.Count){
					break;
				}
				FacebookStatus status = SummonerGUI.frinedDataList[i];
				// Friends already sent to still use one of the 30 slots, so a page can show fewer
				// than 30 rows.
				if(!SummonerGUI.CheckSendFriendId(status.Id)){
					FacebookFriendList friend = Instantiate(listSample) as FacebookFriendList;
					friend.gameObject.SetActive(true);
					friend.Initalize(status);
					friend.name = status.name;
					friend.transform.parent = grid.transform;
					friend.transform.localPosition = Vector3.zero;
					friend.transform.localScale = Vector3.one;
					Destroy(friend.GetComponent<UIPanel> ());
				}
			}
			makeCount += 30;
			// Once every friend is covered, the count is clamped and the More button's parent is
			// destroyed: with 45 friends, 60 becomes 45.
			if(makeCount >= SummonerGUI.frinedDataList.Count){
				makeCount = SummonerGUI.frinedDataList.Count;
				Destroy(moreButton.transform.parent.gameObject);
			}
		}
		listSample.gameObject.SetActive(false);
		yield return 0;
		// Reposition runs one frame after the rows are parented to the grid.
		grid.Reposition();
	}
	
	public static bool AddSendFriendList(FacebookFriendList friend){
		// A 51st pick is refused with false and the list is left unchanged.
		if(sendFriendIdLists.Count < 50){
			sendFriendIdLists.Add(friend);
			facebookInviteDialog.SetUnselectButton();
			facebookInviteDialog.SetSenderCount();
			return true;
		}else{
			return false;
		}
	}
	
	public static void RemoveSendFriendList(FacebookFriendList friend){
		sendFriendIdLists.Remove(friend);
		facebookInviteDialog.SetUnselectButton();
		facebookInviteDialog.SetSenderCount();
	}
	
	private void ShowMore30Frined(){
		StartCoroutine(MakeFriendList());
	}
	
	private bool ShowAllFriend(){
		return facebookInviteDialog.makeCount == SummonerGUI.frinedDataList.Count;
	}
	
	private void SetSenderCount(){
		// The second argument is the remaining allowance, summonValue minus sendValue.
		sendCount.text = string.Format(Localization.instance.Get("SendFormat"),sendFriendIdLists.Count , dinosaur.cMaster.summonValue - dinosaur.cData.sendValue);
	}
	
	private void SetUnselectButton(){
		// The argument is true only when nothing is selected.
		unselect.ChangeColor(sendFriendIdLists.Count == 0);
	}
	
	private void UnselectAction(){
		foreach(FacebookFriendList friend in sendFriendIdLists){
			friend.UnSelect();
		}
		sendFriendIdLists.Clear();
		facebookInviteDialog.SetUnselectButton();
		facebookInviteDialog.SetSenderCount();
	}
	
	private void SendAction(){
		List<string> idArr = new List<string>();
		foreach(FacebookFriendList friend in sendFriendIdLists){
			idArr.Add(friend.status.Id);
		}
		// With no selection, a warning dialog is shown instead of a request.
		if(idArr.Count == 0){
			SummonerGUI.summonerGUI.SetOKDinalog(OKDialog.ICON_TYPE.EXCLAMATION,Localization.instance.Get("Sorry"),Localization.instance.Get("FacebookInviteDialogNoSelectFriendText"));
			
		}else{
			PlatformManager.FBSendAppRequest(idArr.ToArray(),this.gameObject);
		}
	}
	
	public void SendReceiver(string message){
		// Ids are rebuilt from the current selection, not taken from the message.
		List<string> idArr = new List<string>();
		foreach(FacebookFriendList friend in sendFriendIdLists){
			idArr.Add(friend.status.Id);
		}
		dinosaur.SetSendData(idArr);
		EffectMeasureManager.AddFacebookInviteData(idArr.Count,dinosaur.cMaster.dinosaurMasId);
		CloseDialog();
		
	}
	
	/// <summary>
	/// Per-friend record: Id is used for sending and for the already-sent check, and name becomes
	/// the row object's name.
	/// </summary>
	public class FacebookStatus{
		public Texture2D picture;
		public string name;
		public string Id;
		public string pictureUrl;
		public bool isPicture;
	}
}
