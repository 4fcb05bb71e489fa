/*
 * Converts between world positions and grid cells on a map rotated 45 degrees about the vertical
 * axis, with buttons that print each result for the inspector's values.
 */
using UnityEngine;

public class ObjectPositionMaker : MonoBehaviour 
{

public Vector3 objectPos;
public Vector3 mapScale;
public float objectScale;
	void OnGUI()
	{
		if (GUI.Button(new Rect(0, 0, 120, 20), "calc2DPos")) {
			print (Calc2DPos(objectPos, objectScale, mapScale));
		}
		if (GUI.Button(new Rect(0, 20, 120, 20), "Calc3DPos")) {
			print (Calc3DPos((int)objectPos.x, (int)objectPos.z, objectScale, mapScale));
		}
	}
	
	public static Vector3 Calc2DPos(Vector3 pos, float objectScale, Vector3 mapScale)
	{
		pos = Quaternion.AngleAxis(45, Vector3.down) * pos;
		// After rotating, x is negated, both axes are shifted by half the map minus half the
		// object, and the results are rounded to whole cells.
		pos.x = Mathf.Round(-pos.x + mapScale.x / 2-objectScale/2);
		pos.z = Mathf.Round( pos.z + mapScale.z / 2-objectScale/2);
		return pos;
	}
	/// <summary>
	/// Inverse without rounding: with a 10 by 10 map and scale 1, cell (0, 0) becomes (-4.5, 0,
	/// -4.5), and x flips to 4.5 before rotating back.
	/// </summary>
	public static Vector3 Calc3DPos(int x, int z, float scale, Vector3 mapScale)
	{
		Vector3 pos = new Vector3(x,0,z);
		pos.x = pos.x-(mapScale.x/2)+(scale/2);
		pos.z = pos.z-(mapScale.z/2)+(scale/2);

		pos.x = -pos.x;
		
		pos = Quaternion.AngleAxis(-45, Vector3.down) * pos;
		return pos;
	}


}
