/*
 * Relays alert taps to goCollider's DestroyObstacle via SendMessage.
 */
using UnityEngine;

public class ObstacleAlertCollision : MonoBehaviour
{
	public GameObject goCollider;
	private void NyOnMouseUp()
	{
		//  撤去ボタンの命令を障害物に送る
		goCollider.SendMessage("DestroyObstacle");
	}
}
