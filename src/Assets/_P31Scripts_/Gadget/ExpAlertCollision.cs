/*
 * Relays NyOnMouseUp to goCollider by sending the FinishBuilding message.
 */
using UnityEngine;

public class ExpAlertCollision : MonoBehaviour
{
    public GameObject goCollider; // コリジョンオブジェクト

    private void NyOnMouseUp()
    {
        goCollider.SendMessage("FinishBuilding");
    }
}
