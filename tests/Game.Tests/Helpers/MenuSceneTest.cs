// The MainMenu scene's shared part, built as Unity's scene holds it: the main camera with MainMenu
// and its music, the sound object, the ad service, the bottom menu and the panels MainMenu slides.
// The screens' own objects are added by their tests before the menu wakes.
using IxlaVel.Gaming.Engine.Ads;
using Prime31;
using UnityEngine;

namespace Game.Tests
{
    public abstract class MenuSceneTest : GameTest
    {
        protected MainMenu Menu;
        protected GameObject MainMenuObject, OpenMenuObject, CloseMenuObject, BottomMenu;
        protected AdsManager Ads;
        protected EtceteraAndroidManager Alerts;

        /// <summary>Every panel MainMenu and the screens look up by name, off screen at x 20.</summary>
        protected static readonly string[] Panels = { "RaceMenu", "MultiPlayerMenu", "HelpMenu", "StoreMenu", "SettingsMenu", "LeaderBoard" };

        /// <summary>
        /// Starts the game, which hands over to MainMenu, and builds that scene beside the startup
        /// object (the stand-in's level change keeps the objects there).
        /// </summary>
        protected void OpenMainMenuScene()
        {
            StartGame();
            Make("SoundObject", typeof(AudioSource));
            Alerts = Make("EtceteraAndroidManager", typeof(EtceteraAndroidManager)).GetComponent<EtceteraAndroidManager>();
            Ads = Make("AdsManager", typeof(AdsManager)).GetComponent<AdsManager>();
            foreach (string panel in Panels)
            {
                Build(panel, go => go.transform.position = new Vector3(20, 0, 0));
            }
            BottomMenu = Build("BottomMenuObject", go => go.transform.localPosition = new Vector3(20, 0, 0));
            OpenMenuObject = Make("OpenMenuObject");
            CloseMenuObject = Make("CloseMenuObject");
            MainMenuObject = Make("MainMenuObject");
            GameObject blackScreen = Make("BlackScreen", typeof(Renderer));
            Build("Main Camera", go =>
            {
                go.tag = "MainCamera";
                go.AddComponent<Camera>();
                go.AddComponent<AudioSource>();
                Menu = go.AddComponent<MainMenu>();
                Menu.OpenMenuObject = OpenMenuObject;
                Menu.CloseMenuObject = CloseMenuObject;
                Menu.MainMenuObject = MainMenuObject;
                Menu.BlackScreenObject = blackScreen;
                Menu.SFXSounds = new System.Collections.Generic.List<AudioClip> { new AudioClip { name = "open" }, new AudioClip { name = "click" } };
            });
        }

        /// <summary>The native side reporting that an alert's button was pressed.</summary>
        protected void PressAlertButton(string text) { Alerts.SendMessage("alertButtonClicked", text); }
    }
}
