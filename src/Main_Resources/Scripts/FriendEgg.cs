/*
 * Egg subclass whose empty FixedUpdate keeps the base per-frame logic from running.
 */
using UnityEngine;

public class FriendEgg : Egg {

	//===================================================
	//毎フレーム処理
	//===================================================
	protected override void FixedUpdate()
	{
	}
	

}
