/// <summary>
/// Opponent skill of a race, as the career table and the AI pacing read it.
/// </summary>
public enum AIDifficulty
{
    Easy,
    Normal,
    Hard
}

/// <summary>
/// The medal a race was won with; None until the player places in the top three.
/// </summary>
public enum Trophy
{
    None,
    Bronze,
    Silver,
    Gold
}

/// <summary>
/// The four control pads, in the order of the settings' choices "1" to "4".
/// </summary>
public enum ControlPad
{
    Tilt_AutoAccel_Brake,
    Tilt_Accel_Brake,
    Tilt_Accel_BrakeFlipped,
    Steer_AutoAccel_Brake
}

/// <summary>
/// Race mode: practice, tournament or time trial.
/// </summary>
public enum RaceMode
{
    Practice,
    Tournament,
    TimeTrial
}

/// <summary>
/// What a settings knob reports in the "EventID" of its UpdateValuesFromKnob table.
/// </summary>
public enum KnobEventIDs
{
    ToggleMusic,
    VolumeMusic,
    ToggleSound,
    VolumeSound
}
