/*
 * Storage subclass for a view with no interaction. Its private Awake destroys the exp balloon and
 * the progress bar's GameObject. FixedUpdate, OnEnable and mouse-up are empty overrides that skip
 * the base logic. A drag pans the whole map through the grandparent transform rather than moving
 * the storage.
 */
using UnityEngine;

public class FriendStorage : Storage {

	//===================================================
	//起動時呼びます
	//	フレンドの表示は必要ないものを消します
	//===================================================
	private void Awake()
	{
		//自機がもってるものは削除
		Destroy(goExpBalloon);
		// The whole GameObject holding cProgressBar is destroyed, not just the component. Destroy
		// completes at the end of the frame.
		Destroy(cProgressBar.gameObject);
	}

	//===================================================
	//毎フレーム処理
	//===================================================
	protected override void FixedUpdate()
	{
	}
	
	
	//===================================================
	//開始直前
	//===================================================
	protected override void OnEnable()
	{
	}
	
	
	//===================================================
	//マウスアップ
	//===================================================
	protected override void NyOnMouseUp()
	{
	}
	
	//===================================================
	//マウスDrag
	//	基地移動用
	//	
	//===================================================
	protected override void NyOnMouseDrag()
	{
		//移動距離取得
		Vector3 vecCurPos = Camera.main.ScreenToWorldPoint( new Vector3( Input.mousePosition.x, Input.mousePosition.y, (Camera.main.WorldToScreenPoint(transform.position)).z ) );
		
		//ドラッグフラグ
		if((vecCurPos - vecStartPos).magnitude > 0.5f)
		{
			// Set once the cursor is more than 0.5 world units from vecStartPos.
			boIsDragged = true;
		}
		
		//基底Y不要移動
		Vector3 vecMove = vecCurPos - vecPrevPos;
		// vecPrevPos advances first, so each call pans only by the horizontal motion since the
		// last call.
		vecPrevPos = vecCurPos;
		vecMove.y = 0;
		
		//マップ移動
		transform.parent.parent.SendMessage("Translate",vecMove);
	}


}
