/*
 * One row in a Facebook invite list. It shows the friend's name cut to fit 330 units, loads the
 * profile picture or a default texture, and tracks whether the friend is selected. Selection is
 * kept in step with FacebookInviteDialog's send list, which can refuse an add and leave the row
 * unchecked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookFriendList : MonoBehaviour {
	
	private enum SELECT {
		ON,OFF
	}
	
	public UITexture picture;
	public UILabel friendName;
	public UISprite checkMark;
	public Texture2D defaultTexture;

	public FacebookInviteDialog.FacebookStatus status;
	
	
	private SELECT checkStatus;
	
	public void Initalize(FacebookInviteDialog.FacebookStatus status) {

		this.status = status;

		if(string.IsNullOrEmpty(this.status.name)){
			friendName.text= "No Name";
		}else{
			friendName.text = this.status.name;
		}

		DeleteStringEndToWidth(friendName, 330f);
		
		StartCoroutine(SetTexture());

		checkStatus = (FacebookInviteDialog.AddSendFriendList(this) == true)?
			SELECT.ON:SELECT.OFF;
		SetCheckMark();
	}
	
	void SetCheckMark() {
		checkMark.enabled = checkStatus == SELECT.ON;
	}
	
	IEnumerator SetTexture() {
		if (status.isPicture) {
			WWW www = new WWW(status.pictureUrl);
			yield return www;
			status.picture = www.texture;
		}
		
		// A new material is built for each row after the download, and the downloaded picture is
		// used only when isPicture is set.
		picture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		picture.material.mainTexture = status.isPicture ? status.picture : defaultTexture;
		
		picture.depth = 3;
		picture.pivot = UIWidget.Pivot.TopLeft;
	}
	
	private void OnClick() {
		ChangeSelectStatus();
	}
	
	private void ChangeSelectStatus() {
		if (checkStatus == SELECT.OFF) {
			if (FacebookInviteDialog.AddSendFriendList(this)) {
				checkStatus = SELECT.ON;
			}
		} else {
			checkStatus = SELECT.OFF;
			FacebookInviteDialog.RemoveSendFriendList(this);
		}
		SetCheckMark();
	}

	/// <summary>
	/// Changes only this row's state and check mark; unlike deselecting by click, it does not call
	/// RemoveSendFriendList.
	/// </summary>
	public void UnSelect() {
		checkStatus = SELECT.OFF;
		SetCheckMark();
	}	
	
	private void DeleteStringEndToWidth(UILabel text,float width) {
		if (text.relativeSize.x * text.transform.localScale.x > width) {
			// Drops one character at a time until the scaled width fits, then appends an ellipsis;
			// the loop relies on relativeSize reflecting each shortened text.
			while (text.transform.localScale.x * text.relativeSize.x > width) {
				text.text = text.text.Remove(text.text.Length - 1);
			}
			text.text += "...";
		}
	}
}
