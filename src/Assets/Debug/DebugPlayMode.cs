/*
 * Provides Log, LogWarning and LogError methods with empty bodies, so calls to them have no
 * effect, and destroys its own object as soon as it wakes.
 */
using UnityEngine;

public class DebugPlayMode : MonoBehaviour {
	
	public GameObject exp;
	public GameObject tutorial;
	public GameObject dinosaur;
	public GameObject obstacle;
    public GameObject uiid;

	
    public static void Log(object message)
    {
    }

    public static void LogWarning(object message)
    {
    }

    public static void LogError(object message)
    {
    }

    void Awake(){

        Destroy(gameObject);
	}
}
