using UnityEngine;

namespace IxlaVel.Gaming.Engine
{
    /// <summary>
    /// The engine's on-screen joystick script.
    /// </summary>
    public class _Joystick : MonoBehaviour
    {
    }
}
