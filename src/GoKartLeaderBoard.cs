using UnityEngine;

/// <summary>
/// The main menu's leaderboard screen; MainMenu marks it active when it slides in.
/// </summary>
public class GoKartLeaderBoard : MonoBehaviour
{
    public static bool IsLeaderBoardActive = false;
}
