/*
 * Declares kart, track and race-type enums and a static `KGS` class. `KGS` maps them to display
 * names, sorts play time into range labels and holds state shared across scenes, such as race
 * pointer, league, flags and next scene name. Plain data classes hold per-race settings, per-track
 * progress and recorded ghost runs as separate position, rotation and speed lists. Building a
 * `GetKnockOutSeconds` sets the knockout duration as a side effect.
 */
using UnityEngine;
using System.Collections.Generic;

using IxlaVel.Gaming.Engine;
using System;
using Prime31;

#region NameSpace

#region Enum

public enum Kart
{
    Kart_1,
    Kart_2,
    Kart_3,
    Kart_4,
    Kart_5,
}

public enum Track
{
    Track1,
    Track2,
    Track3,
    Track4,
    Track5,
    Track6,
    Track7,
    Track8,
    Track9,
    Track10,
    Track11,
    Track12,
    /// <summary>
    /// MP1 to MP5 all map to the same multiplayer names in both track-name methods.
    /// </summary>
    MP1,
    MP2,
    MP3,
    MP4,
    MP5
}

public enum RaceType
{
    LapRace,
    Sprint,
    Knockout,
    MultiPlayer,
    /// <summary>
    /// `GetRaceName` has no label for `None` or `GhostRace`; both return an empty string.
    /// </summary>
    None,
    GhostRace
}

#endregion

public class KGS : MonoBehaviour
{
    public static string FacebookId = string.Empty, FacebookName = string.Empty;
    public static string MultiPlayerLevelName = "France";
    public static System.TimeSpan KnockOutSeconds;
    /// <summary>
    /// Any value outside the five listed falls back to "Blizter", the same as `Kart_1`.
    /// </summary>
    public static string GetKartName(Kart kart)
    {
        switch (kart)
        {
            case Kart.Kart_1:
                return "Blizter";
            case Kart.Kart_2:
                return "Razor";
            case Kart.Kart_3:
                return "Bolt";
            case Kart.Kart_4:
                return "Raider";
            case Kart.Kart_5:
                return "Voltter";
        }
        return "Blizter";
    }

    /// <summary>
    /// The keys are "Kart1".."Kart5" with no underscore, unlike the enum names. Any other string,
    /// null included, returns "Blizter".
    /// </summary>
    public static string GetKartName(string kart)
    {
        switch (kart)
        {
            case "Kart1":
                return "Blizter";
            case "Kart2":
                return "Razor";
            case "Kart3":
                return "Bolt";
            case "Kart4":
                return "Raider";
            case "Kart5":
                return "Voltter";
        }
        return "Blizter";
    }

    public static string GetRaceName(RaceType race)
    {
        switch (race)
        {
            case RaceType.LapRace:
                return "Lap Race";
            case RaceType.Sprint:
                return "Sprint Race";
            case RaceType.Knockout:
                return "Knockout Race";
            case RaceType.MultiPlayer:
                return "MultiPlayer Race";
        }
        return string.Empty;
    }

    /// <summary>
    /// Values outside the enum fall through to "MainMenu".
    /// </summary>
    public static string GetTrackName(Track track)
    {

        switch (track)
        {
            case Track.Track1:
                return "01_France";
            case Track.Track2:
                return "02_Florida";
            case Track.Track3:
                return "03_Poland";
            case Track.Track4:
                return "04_Istanbul";
            case Track.Track5:
                return "05_Australia";
            case Track.Track6:
                return "06_Japan";
            case Track.Track7:
                return "07_Bahrain";
            case Track.Track8:
                return "08_Austria";
            case Track.Track9:
                return "09_California";
            case Track.Track10:
                return "10_China";
            case Track.Track11:
                return "11_India";
            case Track.Track12:
                return "12_Iceland";
            case Track.MP1:
            case Track.MP2:
            case Track.MP3:
            case Track.MP4:
            case Track.MP5:
                return "13_Multiplayer";
        }
        return "MainMenu";
    }
    public static string GetTrackNameWithoutNumber(Track track)
    {

        switch (track)
        {
            case Track.Track1:
                return "Speed Vertex";
            case Track.Track2:
                return "Full Throttle";
            case Track.Track3:
                return "Express Avenue";
            case Track.Track4:
                return "Thrust Ride";
            case Track.Track5:
                return "Rapid Lane";
            case Track.Track6:
                return "Grand Raceway";
            case Track.Track7:
                return "Moxie Spin";
            case Track.Track8:
                return "Highway Course";
            case Track.Track9:
                return "Wild West";
            case Track.Track10:
                return "Extreme Velocity";
            case Track.Track11:
                return "Fierce Drive";
            case Track.Track12:
                return "Swift Turn";
            case Track.MP1:
            case Track.MP2:
            case Track.MP3:
            case Track.MP4:
            case Track.MP5:
                return "Multiplayer";
        }
        return "MainMenu";
    }

    /// <summary>
    /// Each bucket includes its upper bound: 5.0 gives "1 - 5 min" and 5.01 gives "5 - 10 min".
    /// Anything ≤ 1, negatives included, gives "&lt;0 min". NaN fails every comparison and gives
    /// "30+ min".
    /// </summary>
    public static string GetPlayTimeZone(float time)
    {
        if (time <= 1.000f)
        {
            return "<0 min";
        }
        else if (time <= 5.000f && time > 1)
        {
            return "1 - 5 min";
        }
        else if (time <= 10.000f && time > 5)
        {
            return "5 - 10 min";
        }
        else if (time <= 20.000f && time > 10)
        {
            return "10 - 20 min";
        }
        else if (time <= 30.000f && time > 20)
        {
            return "20 - 30 min";
        }
        return "30+ min";
    }
    public static int CurrentRacePointer;
    public static int SelectedLeague;
    public static bool IsFromGameOver;
    public static bool IsWaiting;
    public static bool IsFromMultiPlayer;
    public static string NextScene = string.Empty;
}

public class GetKnockOutSeconds
{
    public GetKnockOutSeconds()
    {
        // The `TimeSpan` arguments are days, hours, minutes and seconds, so this is 20 seconds.
        KGS.KnockOutSeconds = new System.TimeSpan(0, 0, 0, 20);
    }
}

#endregion

#region Data Classes


public class RaceProperty
{
    public Track track;
    public string BestTime;
    public float EntryFees;
    public RaceType race;
    public List<int> Prizes;
    public AIDifficulty Difficulty;
    public List<int> Scores;
    public Trophy trophy;
}

public class TrackAndRaceInformation
{
    public List<RaceProperty> raceProperty;
    public int CurrentRaceIndex;
    public bool Unlocked;
    public bool FinishedAllEvents;

}
#endregion


#region Ghost Player Data
[Serializable]
public class GhostData
{
    /// <summary>
    /// The lists start empty rather than null, so a new ghost can be appended to at once; `Pos`
    /// starts at 0.
    /// </summary>
    public GhostData()
    {
        Positions = new List<Vector3>();
        Rotations = new List<Quaternion>();
        Speed = new List<float>();
        Pos = 0;
    }

    public string PlayerName;
    public Track track;
    public Kart kart;
    public int Pos;

    public List<Vector3> Positions;
    public List<Quaternion> Rotations;
    public List<float> Speed;
}

#endregion
