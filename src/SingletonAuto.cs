using UnityEngine;

/// <summary>
/// Gives a scene script one shared instance, Me: the one in the scene, or null when the scene has
/// none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    static T me;

    public static T Me
    {
        get
        {
            if (me == null)
            {
                me = FindObjectOfType<T>();
            }
            return me;
        }
    }
}

/// <summary>
/// Gives a scene script one shared instance, Me: the one in the scene, or a new object holding it
/// when there is none yet.
/// </summary>
public class SingletonAuto<T> : Singleton<T> where T : SingletonAuto<T>
{
    public static new T Me
    {
        get
        {
            return Singleton<T>.Me ?? new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}
