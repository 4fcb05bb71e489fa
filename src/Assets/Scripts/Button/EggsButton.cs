/*
 * Shows one egg in the nest and, while it is hatching, a green progress bar filled by elapsed
 * time. Update sets the fill to elapsed seconds divided by hatchingTime. It removes the bar once
 * that time is passed or hatching stops. A click plays the select sound and passes this egg's
 * index to NestSelection.HatchAction on the root.
 */
using UnityEngine;

/// <summary>
/// 卵ボタンクラス
/// </summary>
public class EggsButton : ButtonBase {
	//------------------------------------------------------
	//定数
	//------------------------------------------------------
	#region 定数
	private const int PROGRESSBAR_HEIGHT = 20;	// プログレスバーの高さ
	#endregion

	//------------------------------------------------------
	//メンバ
	//------------------------------------------------------
	#region メンバ
	private int number;
	private Egg eggData;
	private DinosaurProgressBar progressBar;
	#endregion
	
	//------------------------------------------------------
	//方法
	//------------------------------------------------------
	#region 方法						
	void OnClick()
	{
		if(ActionManager.action)
			return;

		SoundManager.PlaySE (SoundManager.SE_TYPE.OBJECT_SELECT,false,1f);
		if(!_root)
		{
			_root = transform.parent.parent.gameObject;
		}
		SendMessage();
	}

	public void Init(int id,Egg egg)
	{
		number = id;
		eggData = egg;

		// A bar is only added for an egg whose hatching flag is 1; other eggs never get one, so
		// Update does nothing for them.
		if (eggData.cData.hatching == 1)
		{
			GameObject obj = Instantiate(Resources.Load("Prefab/Item/Progress Bar")) as GameObject;
			obj.transform.parent = transform;
			obj.transform.localPosition = new Vector3(0, 10, -1);
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = new Vector3(1f,1f,1f);
			progressBar = obj.GetComponent<DinosaurProgressBar>();
			progressBar.Init (new Vector2(108,PROGRESSBAR_HEIGHT), 0f, DinosaurProgressBar.PROGRESSBAR_COLOR.GREEN);
		}
	}

	void Update()
	{

		if (progressBar) {
			if(eggData.cData.hatching == 1)
			{
				//現在時間差計算
				float max = eggData.cMaster.hatchingTime;
				// Elapsed seconds since hatching began; with hatchingTime 600 and 150 s elapsed
				// the bar fills to 0.25.
				float currSecond = (float)(DinoDateTime.GetDinosaurPstTime() - eggData.cData.hatchingBeginDateTime).TotalSeconds;
				
				// Past the hatching time the bar is destroyed and the field cleared, so later
				// frames skip all of this.
				if (currSecond > max) {
					Destroy(progressBar.gameObject);
					progressBar = null;
				}
				else {
					progressBar._finishProgress = currSecond/ max;
				}
			}
			else
			{
				Destroy(progressBar.gameObject);
				progressBar = null;
			}
		}
	}
	
	private void SendMessage()
	{
		// Relies on OnClick having resolved _root first.
		_root.GetComponent<NestSelection>().HatchAction(number);
	}
	#endregion
}
