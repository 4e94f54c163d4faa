/*
 * Data types for leaderboards, achievements and missions, grouped in GameCenterData as three
 * lists. Leaderboard and Achievement set defaults in their constructors. Mission has no
 * constructor, so its strings start null and its numbers start at zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxlaVel.Gaming.Engine.Config
{
    [System.Serializable]
    [XmlInclude(typeof(Leaderboard))]
    [XmlInclude(typeof(Achievement))]
    public class GameCenterData
    {
        public List<Leaderboard> Leaderboards = new List<Leaderboard>();
        public List<Achievement> Achievements = new List<Achievement>();
        public List<Mission> Missions = new List<Mission>();
    }

    [System.Serializable]
    public class Leaderboard
    {
        public string RefName;
        public string ID_iOS;
        public string ID_Android;
        public int MaxScores;
        public string LeaderboardType;
        public string ShortMethod;

        public Leaderboard()
        {
            SetDefaults();
        }

        public void SetDefaults()
        {
            RefName = string.Empty;
            ID_iOS = string.Empty;
            ID_Android = string.Empty;
            // A new leaderboard defaults to ten scores of type Score sorted Descending, unless the
            // serialized data supplies other values.
            MaxScores = 10;
            LeaderboardType = "Score";
            ShortMethod = "Descending";
        }
    }

    [System.Serializable]
    public class Achievement
    {
        public string RefName;
        public string ID_iOS;
        public string ID_Android;
        public string Points;
        public bool IsAchieveMultiTime;
        public bool IsLocked;
        public string MasterAchievement;
        public int MasterAchievementTime;

        public Achievement()
        {
            SetDefaults();
        }

        public void SetDefaults()
        {
            RefName = string.Empty;
            ID_iOS = string.Empty;
            ID_Android = string.Empty;
            // Points is kept as a string, defaulting to "0", so callers must parse it to use it as
            // a number.
            Points = "0";
            IsAchieveMultiTime = false;
            IsLocked = false;
            MasterAchievement = string.Empty;
            MasterAchievementTime = 1;
        }
    }

    /// <summary>
    /// Not marked Serializable, so Unity's serializer skips fields of this type, and every field
    /// starts at null or zero.
    /// </summary>
    public class Mission
    {
        public int Sequence;
        public string ID;
        public string Name;
        public float TargetValue;
        public bool IsLocked;
        public string MasterMission;
    }
}
