/*
 * Shows and hides one shared loading overlay: the first EnableNowLoading builds it from a
 * Resources prefab and keeps it through scene loads, and later calls just reactivate it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ページ切替中に画面を覆う「NOW LOADING」表示
/// </summary>
public class NowLoading : MonoBehaviour {

	#region Const
	private const string PREFAB_PATH = "Prefab/MainPage/NowLoading";
	private const string LOADING_WORD = "NOW LOADING...";
	#endregion

	#region Field
	private static NowLoading nowLoading;

	[SerializeField]
	private UILabel _label;
	#endregion

	/// <summary>
	/// ローディング表示を出す(表示されるまで1フレーム待つ)
	/// </summary>
	public static IEnumerator EnableNowLoading()
	{
		if (nowLoading == null)
		{
			GameObject go = Instantiate(Resources.Load(PREFAB_PATH)) as GameObject;
			go.name = "NowLoading";
			DontDestroyOnLoad(go);
			nowLoading = go.GetComponent<NowLoading>();
			nowLoading._label.text = LOADING_WORD;
		}
		nowLoading.gameObject.SetActive(true);
		// Waits one frame so the overlay is drawn before the caller's page build starts.
		yield return 0;
	}

	/// <summary>
	/// ページが出来たらローディング表示を消す
	/// </summary>
	public static IEnumerator DisableNowLoading()
	{
		// Waits one frame before hiding, which gives the new page a frame to appear first.
		yield return 0;
		if (nowLoading != null)
		{
			nowLoading.gameObject.SetActive(false);
		}
	}
}
