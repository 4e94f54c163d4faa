/*
 * Joystick derives from _Joystick and adds no members of its own.
 */
using UnityEngine;
using IxlaVel.Gaming.Engine;
public class Joystick : _Joystick {
}
