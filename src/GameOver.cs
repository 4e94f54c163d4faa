using UnityEngine;

/// <summary>
/// The race scene's game-over screen. Its next-race buttons, set in the inspector, are made static
/// in Awake so the video offer can show the one for the coming race type.
/// </summary>
public class GameOver : MonoBehaviour
{
    public GameObject NextRaceObject;
    public GameObject NextLapRaceObject;
    public GameObject NextKnockOutRaceObject;
    public GameObject NextSprintRaceObject;

    public static GameObject NextRaceObjectStatic;
    public static GameObject NextLapRaceObjectStatic;
    public static GameObject NextKnockOutRaceObjectStatic;
    public static GameObject NextSprintRaceObjectStatic;

    void Awake()
    {
        NextRaceObjectStatic = NextRaceObject;
        NextLapRaceObjectStatic = NextLapRaceObject;
        NextKnockOutRaceObjectStatic = NextKnockOutRaceObject;
        NextSprintRaceObjectStatic = NextSprintRaceObject;
    }
}
