/*
 * Decoration subclass whose drag pans the whole map, by sending the cursor's horizontal motion to
 * its grandparent transform, instead of moving the decoration, and whose mouse-up does nothing.
 * The drag depends on vecStartPos and vecPrevPos holding world positions from earlier in the same
 * drag.
 */
using UnityEngine;

public class FriendCDecoration : CDecoration {

	//===================================================
	//初始化
	//===================================================
	public FriendCDecoration() : base()
	{
	}

	//===================================================
	//マウスDrag
	//	パス変更、建築物移動用
	//	ドラッグのとき、ここを呼ぶ
	//===================================================
	protected override void NyOnMouseDrag()
	{
		//移動距離取得
		Vector3 vecCurPos = Camera.main.ScreenToWorldPoint( new Vector3( Input.mousePosition.x, Input.mousePosition.y, (Camera.main.WorldToScreenPoint(transform.position)).z ) );

		//ドラッグフラグ
		if((vecCurPos - vecStartPos).magnitude > 0.5f)
		{
			// The flag is set once the cursor is more than 0.5 world units from vecStartPos and is
			// never cleared here.
			boIsDragged = true;
		}

		//基底Y不要移動
		Vector3 vecMove = vecCurPos - vecPrevPos;
		// vecPrevPos is updated before the send, so each call pans only by the motion since the
		// last call. y is zeroed so the map stays in its horizontal plane.
		vecPrevPos = vecCurPos;
		vecMove.y = 0;

		//マップ移動
		transform.parent.parent.SendMessage("Translate",vecMove);
	}

	//===================================================
	//マウスアップ
	//===================================================
	protected override void NyOnMouseUp() {}

}
