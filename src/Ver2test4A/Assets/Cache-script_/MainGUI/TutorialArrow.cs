/*
 * Places a tutorial arrow facing right or down with SetArrow, then makes it bob every frame along
 * that direction from the base point.
 */
using UnityEngine;

/// <summary>
/// チュートリアルで押す場所を指す矢印
/// </summary>
public class TutorialArrow : MonoBehaviour {

	#region Const
	/// <summary>右向き(既定)</summary>
	public const int DIRECTION_RIGHT = 0;
	/// <summary>下向き</summary>
	public const int DIRECTION_DOWN = 1;

	private const float MOVE_WIDTH = 10f;
	private const float MOVE_SPEED = 6f;
	#endregion

	#region Field
	private Vector3 vecBasePosition;
	private Vector3 vecDirection = Vector3.right;
	private float fTime;
	#endregion

	/// <summary>
	/// 矢印を置いて向きを決める
	/// </summary>
	public void SetArrow(Vector3 position, int direction)
	{
		vecBasePosition = position;
		// Any value other than DIRECTION_DOWN gives a right-pointing arrow.
		vecDirection = direction == DIRECTION_DOWN ? Vector3.down : Vector3.right;
		transform.localPosition = position;
		transform.localRotation = Quaternion.AngleAxis(direction == DIRECTION_DOWN ? -90f : 0f, Vector3.forward);
		fTime = 0f;
	}

	/// <summary>
	/// 指す向きに揺らす
	/// </summary>
	void Update()
	{
		fTime += Time.deltaTime;
		// The offset is |sin(t*6)|*10 against the pointing direction. For example, at t≈0.26s it
		// peaks at 10 units, so a right arrow sits 10 units left of its base.
		transform.localPosition = vecBasePosition - vecDirection * (Mathf.Abs(Mathf.Sin(fTime * MOVE_SPEED)) * MOVE_WIDTH);
	}
}
