/*
 * Forwards a mouse release to goCollider as an MBreeding message.
 */
using UnityEngine;

public class BreedBalloonCollision : MonoBehaviour
{
	public GameObject goCollider;

	void NyOnMouseUp()
	{
		goCollider.SendMessage("MBreeding");
	}
}
