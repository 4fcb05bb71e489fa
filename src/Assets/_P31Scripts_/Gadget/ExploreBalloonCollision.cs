/*
 * Relays NyOnMouseUp to goCollider by sending the MFinishExplore message.
 */
using UnityEngine;

public class ExploreBalloonCollision : MonoBehaviour
{
	public GameObject goCollider; // コリジョンオブジェクト

    private void NyOnMouseUp()
    {
		this.goCollider.SendMessage( "MFinishExplore" );
    }
}
