/*
 * Drives the main menu scene through MenuSceneTest: each test opens the scene, lets its slide
 * animations run, presses buttons by the message name they send, and checks menu positions, audio
 * sources, the saved player progress and the log lines the ad and alert code write. Ad tests count
 * log lines, so they clear the log before the part they measure, and settings changes are saved
 * and read back through the player preferences.
 */
using System;
using IxlaVel.Gaming.Engine;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The main menu.</summary>
    public class MainMenuTests : MenuSceneTest
    {
        /// <summary>
        /// Prefix of the log line for a main menu ad; the first-time ad writes the same line with "
        /// first-time ad" appended.
        /// </summary>
        const string MenuAd = "AdsManager.ShowAds: MainMenu";

        [Fact]
        public void BottomMenuOpensAndARaceMenuSlidesIn()
        {
            OpenMainMenuScene();
            // One second lets the bottom menu slide in to x 0, after which the open button is
            // hidden.
            Run(1);

            Assert.Equal(0f, BottomMenu.transform.localPosition.x, 3);
            Assert.False(OpenMenuObject.activeSelf);

            Press("OpenRaceMenu");
            Run(1);

            Assert.Equal(0f, GameObject.Find("RaceMenu").transform.position.x, 3);
            Assert.False(MainMenuObject.activeSelf);
        }

        [Fact]
        public void MusicAndEffectsFollowTheSettings()
        {
            OpenMainMenuScene();
            Run(1);
            AudioSource music = Menu.GetComponent<AudioSource>();
            AudioSource effects = GameObject.Find("SoundObject").GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            Assert.Equal(0.5f, music.volume);
            Assert.Equal("click", effects.clip.name);

            _PGS.PlayerProgress.IsMusic = false;
            _PGS.PlayerProgress.IsSFX = false;
            // Cleared so the later null check shows that no click was played while effects were
            // off.
            effects.clip = null;
            Press("SetBGAndSFX");
            Press("CloseMenu");
            Run(1);

            Assert.True(music.mute && effects.mute);
            Assert.Null(effects.clip);
            // Closing the menu slides the bottom menu back out to x 20 and swaps the open and
            // close buttons.
            Assert.Equal(20f, BottomMenu.transform.localPosition.x, 3);
            Assert.True(OpenMenuObject.activeSelf && !CloseMenuObject.activeSelf);

            _PGS.PlayerProgress.IsMusic = _PGS.PlayerProgress.IsSFX = true;
            _PGS.PlayerProgress.MusicVolume = 0.3f;
            _PGS.PlayerProgress.SFXVolume = 0.8f;
            Press("SetBGAndSFX");
            Press("MenuButtonsClick", "LeaderBoard");
            Run(1);

            Assert.False(music.mute || effects.mute);
            Assert.Equal(0.3f, music.volume);
            Assert.Equal(0.8f, effects.volume);
            // With effects on again, the leaderboard button plays the "open" clip and the
            // leaderboard slides in.
            Assert.Equal("open", effects.clip.name);
            Assert.True(GoKartLeaderBoard.IsLeaderBoardActive);
            Assert.Equal(0f, GameObject.Find("LeaderBoard").transform.position.x, 3);
        }

        [Fact]
        public void FirstTimeAdShowsOnceADayThenTheMenuAdWhileAdsAreOn()
        {
            OpenMainMenuScene();
            Run(1);

            Assert.Equal(1, CountLogged(MenuAd + " first-time ad"));
            // Reloading from the saved preferences shows that the first-time ad also stored
            // today's date as the last played date.
            _PGS.LoadPlayerPreferences();
            Assert.True((DateTime.Now - _PGS.PlayerProgress.LastPlayedDate).TotalMinutes < 1);

            NewScene();
            Log.Clear();
            OpenMainMenuScene();
            Run(1);

            // A second opening on the same day shows the ordinary menu ad once and no first-time
            // ad.
            Assert.Equal(1, CountLogged(MenuAd));
            Assert.False(Logged("first-time ad"));

            _PGS.PlayerProgress.IsGameShowAds = false;
            _PGS.SavePlayerPreferences();
            NewScene();
            Log.Clear();
            OpenMainMenuScene();
            Run(1);

            Assert.False(Logged(MenuAd));
        }

        [Fact]
        public void MenuAdsAreAtLeastThirtySecondsApart()
        {
            OpenMainMenuScene();
            Run(1);
            Log.Clear();

            // About 1 s after the ad at scene opening, and the next call at 29 s: both fall within
            // thirty seconds of it, so neither logs.
            MainMenu.DisplayMainMenuAds();
            Run(28);
            MainMenu.DisplayMainMenuAds();
            Assert.False(Logged(MenuAd));

            Run(2);
            // At 31 s the first call shows an ad and the immediate second call is held back by the
            // new thirty-second gap.
            MainMenu.DisplayMainMenuAds();
            MainMenu.DisplayMainMenuAds();
            Assert.Equal(1, CountLogged(MenuAd));

            Run(31);
            _PGS.PlayerProgress.IsGameShowAds = false;
            MainMenu.DisplayMainMenuAds();
            _PGS.PlayerProgress.IsGameShowAds = true;
            MainMenu.DisplayMainMenuAds();
            Assert.Equal(1, CountLogged(MenuAd));
        }

        [Fact]
        public void ConnectNowWarnsWhenOfflineAndOtherAlertButtonsDoNothing()
        {
            OpenMainMenuScene();
            Run(1);
            FacebookAndroid.signInAccount("7", "Ana Cruz", "Ana", "Cruz", "ana@mail.example", "");

            PressAlertButton("Later");
            Assert.False(FacebookAndroid.isSessionValid());

            // With no network, ConnectNow only logs the connection warning and leaves the player
            // signed out.
            Application.internetReachability = NetworkReachability.NotReachable;
            PressAlertButton("ConnectNow");
            Assert.True(Logged("Fast internet connection needed!"));
            Assert.False(FacebookAndroid.isSessionValid());
        }

        [Fact]
        public void GhostMenuSetsAGhostRaceOnTrack1AndLoadsWaitScene()
        {
            OpenMainMenuScene();
            Run(1);
            _PGS.PlayerProgress.CurrentKart = Kart.Kart_3;

            Press("OpenGhostMenu");

            Assert.Equal(RaceType.GhostRace, _PGS.PlayerProgress.CurrentRace);
            Assert.Equal(Track.Track1, _PGS.PlayerProgress.CurrentTrack);
            // The ghost race always uses Kart_1, whatever kart was chosen before.
            Assert.Equal(Kart.Kart_1, _PGS.PlayerProgress.CurrentKart);
            Assert.Equal(KGS.GetTrackName(Track.Track1), KGS.NextScene);
            Assert.True(MultiPlayerMenuNew.IsDownLoadGhostFiles);
            // The track name is stored as the next scene and WaitScene is loaded first; it loads
            // that track afterwards.
            Assert.Equal("WaitScene", Application.loadedLevelName);
        }
    }
}
