/*
 * Turns drags on this object into horizontal stage moves and taps into path points. A press
 * records the start point, each drag sends that frame's world delta with y zeroed to
 * StageDirector, and a release without a drag sets a path in path-edit state. boIsDragged is
 * static and shared by every instance.
 */
using UnityEngine;

public class StageCollider : MonoBehaviour 
{
	private Vector3	vecPrevPos;
	private Vector3	vecStartPos;
	public static bool	boIsDragged;

	private GameObject	goStageDirector;

	void Start()
	{
		goStageDirector	= GameObject.Find("StageDirector");
	}

	private void NyOnMouseDown()
	{
		if (ObjectCollider.goSelectedObject != null)
		{
			ObjectCollider.goSelectedObject.SendMessage("MSleepObjectWithState");
		}

		// ドラッグ開始位置
		vecStartPos	= vecPrevPos		= Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.WorldToScreenPoint(transform.position).z));
	}

	private void NyOnMouseDrag()
	{
		// Mouse points are taken at this object's screen depth, so deltas lie in its plane.
		Vector3	vecNowPos	= Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.WorldToScreenPoint(transform.position).z));

		// Distance is measured from the press point, so jitter under 0.5 units still counts as a
		// tap.
		if ((vecStartPos - vecNowPos).magnitude > 0.5f)
		{
			boIsDragged	= true;
		}

		// ステージの移動
		Vector3	vecMoveAmount	= vecNowPos - vecPrevPos;
		vecPrevPos				= vecNowPos;

		vecMoveAmount.y = 0.0f;

		goStageDirector.SendMessage("Translate", vecMoveAmount);
	}

	private void NyOnMouseUp(Vector3 vecPos)
	{
		// パス設定状態で画面タッチした場合、パスをここに設定する
		if (boIsDragged == false && StageDirectorWithServer.eState == StageDirectorWithServer.State.STATE_PATH_EDIT &&
		    gameObject.name == "MapCollider")
		{
			goStageDirector.SendMessage("MSetPath", vecPos);
		}

		boIsDragged	= false;
	}
}
