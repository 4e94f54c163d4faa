using UnityEngine;
using System;
using IxlaVel.Gaming.Engine;
using System.Collections.Generic;

/// <summary>
/// Player preferance class.
/// </summary>
[Serializable]
public class PlayerPreferance
{                   

    #region Public variables

    public float AppVersion;
    public float Coins;
    public bool IsFirstTimeLogin;
    public bool IsAlreadyRated;

    public Vector3 musichpos;
    public Vector3 soundhpos;

    /// <summary>
    /// Currently Selected Track.
    /// </summary>
    public Track CurrentTrack;

    /// <summary>
    /// Currently Selected Race Type.
    /// </summary>
    public RaceType CurrentRace;

    /// <summary>
    /// Currently Selected Kart.
    /// </summary>
    public Kart CurrentKart;

    /// <summary>
    ///Kat is Unlocked or not
    /// </summary>
    public List<bool> IsKartUnlocked;

    /// <summary>
    /// All the karts that are owned
    /// </summary>
    public List<Kart> OwnedKarts;

    /// <summary>
    /// Currently selected control pad.
    /// </summary>
    public ControlPad SelectedControls;

    /// <summary>
    /// All the tracks that are owned
    /// </summary>
    public List<Track> OwnedTracks;

    /// <summary>
    /// Current Race mode can be 'practice mode', 'tournament mode', or 'time trail mode'.
    /// </summary>
    public RaceMode CurrentRaceMode;

    /// <summary>
    /// Check variable is false if this is the first time player is playing next season.
    /// </summary>
    public bool IsLeague1Finished;

    public bool IsLeague2Finished;

    public bool IsLeague3Finished;

    public bool IsLeague4Finished;

    public bool isTiltTutorialDone;

    public bool isAccelBrakeTutorialDone;

    public bool isBrakeAccelTutorialDone;

    public bool isSteerTutorialDone;

    public bool isWelcomeMessageForLapRaceShown;

    public bool isWelcomeMessageForKnockOutRaceShown;

    public bool isWelcomeMessageForSprintRaceShown;

    // Player Selected League
    public int SelectedLeague;

    /// <summary>
    /// if race mode is 'time trail' then this variable holds the stored ghost data
    /// </summary>
    public List<string> GhostDataFileName;

    /// <summary>
    /// Decides If tutorials are needed to be shown
    /// </summary>
    public bool IsShowHelp;

    /// <summary>
    /// Decides if ads are needed or not
    /// </summary>
    public bool IsShowAds;

    public bool IsGameShowAds;

    /// <summary>
    /// is sound Effects are on
    /// </summary>
    public bool IsSFX;

    /// <summary>
    /// is Musics are on
    /// </summary>
    public bool IsMusic;

    /// <summary>
    /// is sound Effects Volume
    /// </summary>
    public float SFXVolume;

    /// <summary>
    /// is Musics Volume
    /// </summary>
    public float MusicVolume;

    public int ConsecutiveDays;

    public DateTime LastPlayedDate;

    public RaceManagerDefaults raceManager;


    #endregion

    /// <summary>
    /// standard constructor
    /// </summary>
    public PlayerPreferance()
    {
        // Reads the current profile's progress file path, so _PGS.CurrentProfile must already
        // exist when this is constructed.
        SetDefaults(false);
    }

    /// <summary>
    /// Sets the default for this instance 
    /// </summary>
    public void SetDefaults(bool isCalledFromResetData = false)
    {
        // A fresh RaceManagerDefaults is made on every call; tracks are only initialized on an
        // explicit reset.
        raceManager = new RaceManagerDefaults();
        if (isCalledFromResetData)
        {
            raceManager.InitializeTracks();
        }

        SelectedLeague = 0;
        CurrentKart = Kart.Kart_1;
        CurrentTrack = Track.Track1;
        CurrentRace = RaceType.None;
        SelectedControls = ControlPad.Tilt_AutoAccel_Brake;
        IsLeague1Finished = false;
        IsLeague2Finished = false;
        IsLeague3Finished = false;
        IsLeague4Finished = false;

        AppVersion = 1;
        IsFirstTimeLogin = true;
        IsAlreadyRated = false;

        Coins = 250;
        IsShowAds = true;
        IsGameShowAds = true;

        ConsecutiveDays = default(int);
        // The parse depends on the device culture; if it fails, LastPlayedDate stays
        // DateTime.MinValue.
        DateTime.TryParse("01-Jan-2014 12:00:00", out LastPlayedDate);
        GhostDataFileName = new List<string>();
        // When a progress file already exists and this is not a reset, owned karts and tracks,
        // unlock flags, tutorial flags and audio settings are left unset here, to be filled by the
        // loaded data.
        if (!System.IO.File.Exists(IxlaVel.Gaming.Engine.IO.File.ReplacePath(Application.persistentDataPath) + "/" + _PGS.CurrentProfile.ProgressFileName + GameEngine.DefaultExtension) || isCalledFromResetData)
        {
            
            Debug.Log("file Not found................");
            OwnedKarts = new List<Kart>();
            OwnedKarts.Add(Kart.Kart_1);

            OwnedTracks = new List<Track>();
            OwnedTracks.Add(Track.Track1);

            // One flag per kart with only the first unlocked, matching OwnedKarts holding just
            // Kart_1.
            IsKartUnlocked = new List<bool>();
            IsKartUnlocked.Add(true);
            IsKartUnlocked.Add(false);
            IsKartUnlocked.Add(false);
            IsKartUnlocked.Add(false);
            IsKartUnlocked.Add(false);

            isTiltTutorialDone = false;
            isAccelBrakeTutorialDone = false;
            isBrakeAccelTutorialDone = false;
            isSteerTutorialDone = false;
            isWelcomeMessageForLapRaceShown = false;
            isWelcomeMessageForKnockOutRaceShown = false;
            isWelcomeMessageForSprintRaceShown = false;

            // Controls are set again here, so ResetSettings alone can restore the tilt default
            // without touching progress.
            ResetSettings();
        }
    }

    /// <summary>
    /// Resets the settings.
    /// </summary>
    public void ResetSettings()
    {
        IsSFX = true;
        SFXVolume = 0.5f;
        IsMusic = true;
        MusicVolume = 0.5f;
        // Both slider handles start at the same local x of -1.07, paired with the 0.5 volumes
        // above.
        musichpos = new Vector3(-1.07f, 0, 0);
        soundhpos = new Vector3(-1.07f, 0, 0);
        IsShowHelp = true;
        SelectedControls = ControlPad.Tilt_AutoAccel_Brake;
    }
}
