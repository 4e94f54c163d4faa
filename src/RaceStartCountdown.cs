using System.Collections;
using UnityEngine;

/// <summary>
/// The race start in a track scene: PlayerCalculations posts "StartCameraAnimation" once the karts
/// are placed; the countdown then runs, and at its end the karts may go (IsReadyGo) and every
/// racer is told so ("ActivateReadyGo").
/// </summary>
public class RaceStartCountdown : MonoBehaviour
{
    public float CountdownSeconds = 3f;

    void Awake()
    {
        NotificationCentre.Me.AddObserver(this, "StartCameraAnimation");
    }

    IEnumerator StartCameraAnimation()
    {
        yield return new WaitForSeconds(CountdownSeconds);
        PlayerCalculations.IsReadyGo = true;
        NotificationCentre.Me.PostNotification(this, "ActivateReadyGo");
    }
}
