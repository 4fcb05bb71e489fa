/*
 * Provides a debug GUI with two buttons. "GetList" runs FacebookTest.GetFriendsList, and "Start
 * Roop" shows each friend's picture on tex, one per second. GetList must finish first, since Roop
 * reads FacebookTest.data.
 */
using UnityEngine;
using System.Collections;

public class ImageDownloadTest : MonoBehaviour {

	public GUITexture tex;

	void OnGUI()
	{
		if (GUI.Button (new Rect (0, 0, 120, 20), "GetList")) {
			StartCoroutine(FacebookTest.GetFriendsList());
		}

		if (GUI.Button (new Rect (0, 20, 120, 20), "Start Roop")) {
			StartCoroutine(Roop ());
		}
	}

	IEnumerator Roop()
	{
		// The count is taken once when the loop starts.
		int maxCount = FacebookTest.data.data.Count;
		for (int i = 0; i < maxCount; i++) {
			yield return new WaitForSeconds(1);
			DebugPlayMode.Log("Now Processing: " + FacebookTest.data.data [i].name);
			yield return StartCoroutine(changeImage (FacebookTest.data.data [i].picture.data.url));
		}
	}

	IEnumerator changeImage(string url)
	{
		DebugPlayMode.Log("URL: " + url);
		var www = new WWW (url);
		// The texture is assigned only after the download completes.
		yield return www;
		tex.texture = www.texture;
	}
}
