/*
 * Sends MHarvestFoods to goCollider when NyOnMouseUp is invoked.
 */
using UnityEngine;
using P31RestKit.Repositorys;
using DinosaurLib;

public class HarvestBalloonCollision : MonoBehaviour
{	
	public GameObject goCollider;
	
	void NyOnMouseUp()
	{
		goCollider.SendMessage("MHarvestFoods");
	}
}
