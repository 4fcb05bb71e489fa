/*
 * Static defaults for stage size, mass size and dragon move speed, shared by all code.
 */
using UnityEngine;

public class CSetting : MonoBehaviour
{
	public static int iStageWidth = 10;
	public static int iStageHeight = 10;
	public static int iMassWidth = 1;
	public static int iMassHeight = 1;
	public static float fDragonMoveSpeed = 1.0f;
}
