/*
 * Holds one global flag, raised by Start and cleared by Finish, that marks whether an action is
 * under way.
 */
using UnityEngine;

public class ActionManager
{
    //アクション判定用
    public static bool action { get; private set; }

    public static void Start()
    {
        ActionManager.action = true;
    }

    public static void Finish()
    {
        action = false;
    }
}
