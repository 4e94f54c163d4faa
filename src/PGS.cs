using UnityEngine;

/// <summary>
/// Player game setting.
/// Use this class to access all information from PlayerPrefs
/// and to maintain the game state.
/// </summary>
public class PGS :IxlaVel.Gaming.Engine._PGS {

}
