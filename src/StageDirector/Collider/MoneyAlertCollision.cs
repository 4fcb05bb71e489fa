/*
 * Forwards a mouse release to goCollider as an MCollect message.
 */
using UnityEngine;

public class MoneyAlertCollision : MonoBehaviour
{
	public GameObject goCollider;

	void NyOnMouseUp()
	{
		goCollider.SendMessage("MCollect");
	}
}
