/*
 * Exposes a GameObject array, editable in the Inspector, for other code to read as targets.
 */
using UnityEngine;

public class TargetPoint : MonoBehaviour
{
    [SerializeField]
    public GameObject[] target;
}
