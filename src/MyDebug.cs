using UnityEngine;

/// <summary>
/// The game's own log call; it goes to Unity's log.
/// </summary>
public static class MyDebug
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }
}
