/*
 * Shows a relogin prompt and starts the platform login. Initialize anchors to the summoner page
 * and switches the layout to the relogin state, hiding the reward and button sprites and the jewel
 * labels. The login button hands the dialog's object to FBLogin, and FacebookLoginReceiver closes
 * the dialog once a non-empty id comes back.
 */
using UnityEngine;

public class FacebookLoginDialog : Dialog {

	//first login
	public UILabel leftLabel;
	
	public UILabel rightLabel;
	
	public UILabel boxLabel;

	//second login
	public UILabel baseLabel;
	
	public UISprite jewel;
	
	public UILabel loginButtonLabel;
	
	public UISprite[] loginButtonSprite;
	
	
	public UISprite[] rewardSprite;

	public void Initialize(int jewel){
		SetAnchorCamera(Page_Kind.SUMMONER);
		SetSecoundLogin();
	}
	
	private void SetWord(int jewel){
		leftLabel.text = jewel.ToString();
		boxLabel.text = "+" + jewel;
		loginButtonLabel.text = Localization.instance.Get("FacebookLoginInfo3") + " " + jewel;
	}
	
	public void SetWordPosition(){
		// Each width is the label's relative size times its scale; the three parts are laid out
		// against their total width plus 10. With left 40, jewel 20 and right 60, the total is
		// 130, so the x positions are -35, -10 and -5.
		float leftWordWidth = (leftLabel.relativeSize.x * leftLabel.transform.localScale.x);
		float jewelWidth = jewel.transform.localScale.x;
		float rightWordWidth = (rightLabel.relativeSize.x * rightLabel.transform.localScale.x);
		float totalWidth = leftWordWidth + jewelWidth + rightWordWidth + 10;
		leftLabel.transform.localPosition = new Vector3(-totalWidth/2+leftWordWidth - 10,0,0);
		jewel.transform.localPosition = new Vector3(-totalWidth/2+leftWordWidth+jewelWidth - 5,0,0);
		rightLabel.transform.localPosition = new Vector3(-totalWidth/2+leftWordWidth+jewelWidth,0,0);
	}
	
    public void ButtonMessageReceiver(string buttonName)
    {
		switch(buttonName){
			case "login" :
				FacebookLogin();
				break;
		}
    }
	
	//login
	private void FacebookLogin(){
		PlatformManager.FBLogin(this.gameObject);
	}
	
	private void SetSecoundLogin(){
		foreach(UISprite sprite in rewardSprite){
			sprite.enabled = false;
		}
		foreach(UISprite sprite in loginButtonSprite){
			sprite.enabled = false;
		}
		
		loginButtonLabel.text = Localization.instance.Get("Login");
		// The chained assignment sets all four to false.
		leftLabel.enabled = jewel.enabled = boxLabel.enabled = rightLabel.enabled = false;
		baseLabel.text = Localization.instance.Get("ReloginRequired");
		baseLabel.transform.localPosition = new Vector3(0,80,0);
	}
	
	private void FacebookLoginReceiver(string id){
		// A null or empty id leaves the dialog open.
		if(id != null && id != string.Empty){
			SummonerGUI.summonerGUI.SetFacebookStatus(id);
			CloseDialog();
		}
	}
	
}
