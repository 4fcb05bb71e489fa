/*
 * Fetches the user's friends with 200-by-200 pictures from the Facebook Graph API in a coroutine
 * and maps the JSON reply onto Data, UserData, Picture and PictData with LitJson. Field names in
 * those classes must match the reply's keys to be filled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class FacebookTest : MonoBehaviour 
{
	public static Data data;

	public static IEnumerator GetFriendsList()
	{
		string url = "https://graph.facebook.com/me/friends?fields=picture.width(200).height(200)&locale=en_US&access_token=";
		url += GetAccesstokenTest();

		WWW www = new WWW(url);
		DebugPlayMode.Log("now processing: facebook graph adi");
		// Must be run as a coroutine; data keeps its previous value until the request completes.
		yield return www;

		data = JsonMapper.ToObject<Data>(www.text);
	}

	static string GetAccesstokenTest()
	{
		return "YOUR_FACEBOOK_ACCESS_TOKEN";
	}
	
	public static void CreateFaceAtlas()
	{
		UIAtlas atlas = new UIAtlas();
		
	}

}

[System.Serializable]
public class Data
{
	public List<UserData> data;
}

[System.Serializable]
public class UserData
{
	public string name;
	public string id;
	public Picture picture;
}

[System.Serializable]
public class Picture
{
	public PictData data;	
}

[System.Serializable]
public class PictData
{
	public string url;
	public bool is_silhouette;
}
