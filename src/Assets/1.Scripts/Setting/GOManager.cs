/*
 * Turns every Behaviour in scripts off when this object's renderer leaves all camera views, and
 * back on when it becomes visible.
 */
using UnityEngine;

public class GOManager : MonoBehaviour {
	public Object[] scripts;
	void OnBecameInvisible()
	{

		foreach(System.Object script in scripts)
		{
			Behaviour sc = (Behaviour)script;
			sc.enabled = false;
		}
	}
	void OnBecameVisible()
	{
		foreach(System.Object script in scripts)
		{
			Behaviour sc = (Behaviour)script;
			sc.enabled = true;
		}
	}
}
