/*
 * Runs the main menu scene. Awake fades a black cover out and shows the main panel. Start
 * subscribes to notification-centre messages, copies the sound source and clip list into statics
 * and applies the audio settings. It then either drops the player straight back into the race or
 * multiplayer menu, when a static return flag is set, or slides the bottom button bar in. Each
 * submenu opener hides the main panel, tweens the target panel to x = 0 and posts a notification
 * so that panel brings its own items on screen. Main-menu ads run through a static gate that
 * re-arms 30 seconds after each use.
 */
using System.Collections.Generic;
using Prime31;
using System;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Engine.Ads;
using UnityEngine;
public class MainMenu : MonoBehaviour
{
    public GameObject OpenMenuObject;
    public GameObject CloseMenuObject;
    public GameObject MainMenuObject;
    public GameObject BlackScreenObject;

    /// <summary>
    /// True while the bottom bar is slid in. OpenMenu and CloseMenu keep it in step with which of
    /// the two toggle buttons is visible.
    /// </summary>
    bool IsMenuOpen;

    //Sounds    
    public static GameObject MainMenuStaticObject;
    public List<AudioClip> SFXSounds;
    public static List<AudioClip> SFXSoundsStatic;
    AudioSource SfXSource;
    /// <summary>
    /// The static sound fields let other scripts call PlaySFX without a reference to this
    /// component. They are first assigned in Start, so PlaySFX needs Start to have run in some
    /// instance.
    /// </summary>
    public static AudioSource SFXSourceStatic;

    /// <summary>
    /// Set in Awake to the newest instance. The static DisplayMainMenuAds uses it to schedule the
    /// re-arm, because Invoke needs a component.
    /// </summary>
    public static MainMenu Instance = null;

    /// <summary>
    /// Ad gate: true lets the next DisplayMainMenuAds call through. A call clears it, and it is set
    /// true again 30 seconds later or when a new menu instance wakes.
    /// </summary>
    static bool ShouldMainMenuAdsCalled = true;
    static Dictionary<string, int> bs;
    void Awake()
    {
        Instance = this;
        // Closes any progress dialog still showing from the scene that loaded this one.
        EtceteraAndroid.hideProgressDialog();
        ShouldMainMenuAdsCalled = true;
        MainMenuStaticObject = MainMenuObject;
        // The cover is switched on at full opacity and its alpha tweened to 0 over 0.5 seconds, so
        // the menu fades in from black.
        BlackScreenObject.SetActive(true);
        iTween.ColorTo(BlackScreenObject, iTween.Hash("a", 0.0f, "time", 0.5f));
        MainMenuObject.SetActive(true);
        // Removes the ghost race tab object, found by name, when the menu loads.
        Destroy(GameObject.Find("uiTexGhostRaceTab"));
    }

    // Use this for initialization
    void Start()
    {
        Singleton<AdsManager>.Me.DestroyBannerAd();
        _PGS.IsVideoKart = false;

        IsMenuOpen = false;
        // Each string here is also the name of a handler method in this class: MenuButtonsClick,
        // OpenMenu, CloseMenu and the other openers.
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "MenuButtonsClick");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "OpenMenu");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "CloseMenu");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "OpenRaceMenu");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "OpenMultiPlayerMenu");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "OpenGhostMenu");
        SingletonAuto<NotificationCentre>.Me.AddObserver(this, "SetBGAndSFX");
        // A scene object named SoundObject with an AudioSource must exist, or this line throws a
        // NullReferenceException.
        SfXSource = GameObject.Find("SoundObject").GetComponent<AudioSource>();
        SFXSourceStatic = SfXSource;
        SFXSoundsStatic = SFXSounds;
        // This runs after the statics are assigned, because SetBGAndSFX reads SFXSourceStatic.
        SetBGAndSFX();
        
        // Returning from a race places the race menu at x = 0 at once, with no tween, keeping its
        // y and z. The flag is then cleared so the next visit opens the normal menu.
        if (KGS.IsFromGameOver)
        {
            GameObject.Find("RaceMenu").transform.position = new Vector3(0.0f, GameObject.Find("RaceMenu").transform.position.y, GameObject.Find("RaceMenu").transform.position.z);
            MainMenuObject.SetActive(false);
            SingletonAuto<NotificationCentre>.Me.PostNotification(this, "BringRaceMenuItemsToScreen");
            KGS.IsFromGameOver = false;
        }
        else if (KGS.IsFromMultiPlayer)
        {
            GameObject.Find("MultiPlayerMenu").transform.position = new Vector3(0.0f, GameObject.Find("MultiPlayerMenu").transform.position.y, GameObject.Find("MultiPlayerMenu").transform.position.z);
            MainMenuObject.SetActive(false);
            SingletonAuto<NotificationCentre>.Me.PostNotification(this, "BringMultiPlayerMenuItemsToScreen");
            KGS.IsFromMultiPlayer = false;
        }
        else
        {
            OpenMenu();
        }
        
    }
    void OnEnable()
    {
        // The static events are bound only while the menu is enabled. This way, no event reaches a
        // disabled or destroyed menu.
        AdsManager.AllAdsInitialized += AllAdInitialized;
        EtceteraAndroidManager.alertButtonClickedEvent +=alertButtonClicked;
    }
    void OnDisable()
    {
        AdsManager.AllAdsInitialized -= AllAdInitialized;
        EtceteraAndroidManager.alertButtonClickedEvent -=alertButtonClicked;
    }

    void AllAdInitialized()
    {
        // If the last play was 24 or more hours ago, the first-time ad flag is set, the ad goes
        // through DisplayMainMenuAds and the date is saved. For example, 30 hours gives the first
        // branch and 5 hours gives the second. The second branch shows an ad directly, bypassing
        // the 30-second gate, but only if IsGameShowAds is on.
        if ((System.DateTime.Now - _PGS.PlayerProgress.LastPlayedDate).TotalHours >= 24)
        {
            Singleton<AdsManager>.Me.MainMenuAd.IsShowFirstTimeAd = true;
            DisplayMainMenuAds();
            _PGS.PlayerProgress.LastPlayedDate = System.DateTime.Now;
            _PGS.SavePlayerPreferences();
        }
        else if (_PGS.PlayerProgress.IsGameShowAds)
        {
            Singleton<AdsManager>.Me.ShowAds(AdsPlaceArea.MainMenu);
        }
    }


    //Menu Buttons Clicks
    void OpenRaceMenu()
    {
        // Clip 0 is the panel-opening sound and clip 1 the button click.
        PlaySFX(0); 
        MainMenuObject.SetActive(false);
        iTween.MoveTo(GameObject.Find("RaceMenu"), iTween.Hash("x", 0.0f, "time", 0.7f));
        SingletonAuto<NotificationCentre>.Me.PostNotification(this, "BringRaceMenuItemsToScreen");
        SingletonAuto<NotificationCentre>.Me.PostNotification(this, "SetScene");
    }
    void OpenMultiPlayerMenu()
    {
        PlaySFX(0); 
        MainMenuObject.SetActive(false);
        iTween.MoveTo(GameObject.Find("MultiPlayerMenu"), iTween.Hash("x", 0.0f, "time", 0.7f));        
        SingletonAuto<NotificationCentre>.Me.PostNotification(this, "BringMultiPlayerMenuItemsToScreen");
        SingletonAuto<NotificationCentre>.Me.PostNotification(this, "SetMPSceneValues");
    }

    /// <summary>
    /// Only the button labelled ConnectNow is handled. The method logs out first. With a
    /// connection, IsAlreadyLoggedIn is set so that a failed login enters the game with the stored
    /// profile rather than showing an alert.
    /// </summary>
    void alertButtonClicked( string text )
    {
        if(text=="ConnectNow"){
            _PGS.IsLogingIn=false;
            FacebookAndroid.init(true);
            _PGS.CurrentProfile.Status="logout";            
			FacebookAndroid.logout();	
            if(GameEngine.IsInternetConnection()){
                _PGS.IsLogingIn=false;
                MultiPlayerFacebookLoginAndData.IsAlreadyLoggedIn=true;
                MultiPlayerFacebookLoginAndData.FacebookLogin();
            }else{
                EtceteraAndroid.showAlert("Fast internet connection needed!", "Please connect to a high speed wifi or a 3g network to play the realtime Multiplayer action", "Ok");
            }
        }
    }
    
    void OpenGhostMenu()
    {
        // The ghost race always starts on track 1 with kart 1. NextScene is set to that track's
        // scene name before WaitScene loads.
        _PGS.PlayerProgress.CurrentRace = RaceType.GhostRace;
        _PGS.PlayerProgress.CurrentTrack = Track.Track1;
        _PGS.PlayerProgress.CurrentKart = Kart.Kart_1;
        KGS.NextScene = KGS.GetTrackName(Track.Track1);
        MultiPlayerMenuNew.IsDownLoadGhostFiles = true;
        Application.LoadLevel("WaitScene");
    }

    /// <summary>
    /// The index must fall within the SFXSounds list. Nothing plays when SFX is off. All sounds
    /// share one source, so a new call cuts off the clip that is playing.
    /// </summary>
    public static void PlaySFX(int clip)
    {
        if (_PGS.PlayerProgress.IsSFX == true)
        {
            SFXSourceStatic.volume = _PGS.PlayerProgress.SFXVolume;
            SFXSourceStatic.clip = SFXSoundsStatic[clip];
            SFXSourceStatic.Play();
        }
    }
    /// <summary>
    /// Music plays on this object's own AudioSource and effects on the shared one. Both are muted
    /// according to the player's flags. Volume is set only when music is on, and Play is called
    /// only if the track is stopped, so re-applying settings does not restart it.
    /// </summary>
    void SetBGAndSFX()
    {
        GetComponent<AudioSource>().mute = !_PGS.PlayerProgress.IsMusic;
        SFXSourceStatic.mute = !_PGS.PlayerProgress.IsSFX;
        if (_PGS.PlayerProgress.IsMusic == true)
        {
            GetComponent<AudioSource>().volume = _PGS.PlayerProgress.MusicVolume;
            if (!GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Play();
            }
        }
    }

    /// <summary>
    /// The gate is cleared even when ads are turned off, so the 30-second window starts either way.
    /// For example, a call at 0 s shows an ad, one at 10 s is ignored and one at 31 s shows again.
    /// Instance must not be null here.
    /// </summary>
    public static void DisplayMainMenuAds()
    {
        if (ShouldMainMenuAdsCalled)
        {
            if (_PGS.PlayerProgress.IsGameShowAds)
            {
                Singleton<AdsManager>.Me.ShowAds(AdsPlaceArea.MainMenu);
            }
            ShouldMainMenuAdsCalled = false;
            Instance.CallAdsTrue();
        }
    }
    public void CallAdsTrue()
    {
        // Invoke finds the method by its name string, so renaming MakeMainMenuAdAvailable breaks
        // the re-arm without a compile error. If this object is destroyed first, the gate stays
        // closed until the next Awake.
        Invoke("MakeMainMenuAdAvailable", 30.0f);
    }

    void MakeMainMenuAdAvailable()
    {
        ShouldMainMenuAdsCalled = true;
    }

    //Common
    void MenuButtonsClick(ButtonEventArgs args)
    {
        // Every click plays clip 1. The handled cases then play clip 0 on the same source, which
        // replaces it. Any other Data value only clicks.
        PlaySFX(1);
        switch (args.Data)
        {
            
            case "Help":
                {
                    PlaySFX(0); 
                    MainMenuObject.SetActive(false);
                    iTween.MoveTo(GameObject.Find("HelpMenu"), iTween.Hash("x", 0.0f, "time", 0.7f));
                    SingletonAuto<NotificationCentre>.Me.PostNotification(this, "BringHelpMenuItemsToScreen");
                    break;
                }
            case "Store":
                {
                    PlaySFX(0); 
                    MainMenuObject.SetActive(false);
                    iTween.MoveTo(GameObject.Find("StoreMenu"), iTween.Hash("x", 0.0f, "time", 0.7f));        
                    SingletonAuto<NotificationCentre>.Me.PostNotification(this, "BringStoreMenuItemsToScreen");
                    break;
                }
            case "Settings":
                {
                    PlaySFX(0); 
                    MainMenuObject.SetActive(false);
                    iTween.MoveTo(GameObject.Find("SettingsMenu"), iTween.Hash("x", 0.0f, "time", 0.7f));        
                    SingletonAuto<NotificationCentre>.Me.PostNotification(this, "BringSettingsMenuItemsToScreen");
                    break;
                }
            case "LeaderBoard":
                {
                    PlaySFX(0); 
                    // The leaderboard flag is set before the panel slides in.
                    GoKartLeaderBoard.IsLeaderBoardActive = true;
                    MainMenuObject.SetActive(false);
                    iTween.MoveTo(GameObject.Find("LeaderBoard"), iTween.Hash("x", 0.0f, "time", 0.7f));        
                    SingletonAuto<NotificationCentre>.Me.PostNotification(this, "BringLeaderBoardMenuItemsToScreen");
                    break;
                }

        }
    }

    public void OpenMenu()
    {
        PlaySFX(1);

        // The bar slides on its local x: 0 shows it and 20 moves it off screen, each over 0.7
        // seconds. The Open and Close buttons swap visibility to match.
        iTween.MoveTo(GameObject.Find("BottomMenuObject"), iTween.Hash("x", 0.0f,"islocal",true, "time", 0.7f));
        IsMenuOpen = true;
        OpenMenuObject.SetActive(false);
        CloseMenuObject.SetActive(true);
    }

    void CloseMenu()
    {
        PlaySFX(1);
        iTween.MoveTo(GameObject.Find("BottomMenuObject"), iTween.Hash("x", 20.0f,"islocal",true, "time", 0.7f));
        IsMenuOpen = false;
        OpenMenuObject.SetActive(true);
        CloseMenuObject.SetActive(false);
    }
}
