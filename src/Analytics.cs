/*
 * Holds analytics configuration for XML serialization: an app ID per mobile platform plus a list
 * of events, each a name with string parameters. Constructors call SetDefaults, so strings start
 * empty, not null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using IxlaVel.Gaming.Engine.Config;
using System.Xml.Serialization;

[System.Serializable]
[XmlInclude(typeof(Event))]
public class AnalyticsData
{
    public string AppID_iOS;
    public string AppID_Android;
    public List<Event> Events = new List<Event>();

    public AnalyticsData()
    {
        SetDefaults();
    }

    /// <summary>
    /// Replaces Events with a new empty list rather than clearing the old one.
    /// </summary>
    public void SetDefaults()
    {
        AppID_iOS = string.Empty;
        AppID_Android = string.Empty;
        Events = new List<Event>();
    }
}

[System.Serializable]
public class Event
{
    public string Name;
    public List<string> Parameters;

    public Event()
    {
        SetDefaults();
    }

    public void SetDefaults()
    {
        Name = string.Empty;
        Parameters = new List<string>();
    }
}
