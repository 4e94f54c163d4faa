using UnityEngine;
using System;


/// <summary>
/// Represents a player data used in calculating racepos
/// </summary>
public class PlayerData : IComparable<PlayerData>
{
             
    public string PlayerName;
    public string Key;
    public string RegisteredName;
    public string PlayerTag;
    public int CurrentWaypoint;
    public int CurrentLap;
    public int position;
    public bool IsAI;

    /// <summary>
    /// to store total Racetimed
    /// </summary>
    public TimeSpan TotalTime;


    /// <summary>
    /// to store BestLapTimed
    /// </summary>
    public TimeSpan BestLapTime;

    public GameObject Obj;

    /// <summary>
    /// used to detect fake lap counts as in case off off-road detection and replacement to closest waypoint index
    /// something extreme needs to collide, and then placed at waypoint X which might equal to lapend line, which will give a false lap count
    /// so to avoid we n forthis variable it can be set 
    /// </summary>
    public int falselapcount=0;

    public PlayerData()
    {



    }

    /// <summary>
    /// Ordering uses only CurrentWaypoint, so lap, time and falselapcount do not affect it; a null
    /// item sorts before any instance.
    /// </summary>
    public int CompareTo(PlayerData item)
    {
        if (item == null)
        {
            return 1;
        }

        // Two racers on the same waypoint compare equal, so their relative order is left to the
        // sort used.
        return this.CurrentWaypoint.CompareTo(item.CurrentWaypoint);

    }
}
