/*
 * Covers the video kart offer raised when a league's fifth race is started. A finished video sets
 * the video kart and loads the race through WaitScene. A failed video alerts the player, and a
 * later ad-completed notification is ignored. Closing the offer starts the same race without the
 * kart. The last test builds the offer inside a race scene with GameOver and checks which
 * next-race button closing the offer turns on.
 */
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The video kart offer on the fifth race of a league.</summary>
    public class VideoOfferTests : RaceMenuScene
    {
        /// <summary>The race menu on league 1's fifth race (Sprint on Track2), Razor still locked,
        /// with the offer its StartRace brings up.</summary>
        void OpenOffer()
        {
            // Race index 4 is the fifth race, counting from zero, of the first league.
            OpenRaceMenu(progress => progress.raceManager.TrackAndRaceInfo[0].CurrentRaceIndex = 4);
            Press("StartRace");
            Run(1);
        }

        [Fact]
        public void AFinishedVideoSetsTheVideoKartAndStartsTheRace()
        {
            OpenOffer();

            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Equal("Watch a video\nand get a chance\nto race with the\nsuper awesome Kart\nRazor", KartVideoText);
            Assert.Same(Karts[1], Offer.KartRend.material.mainTexture);
            Assert.True(TintScreen.activeSelf);
            Assert.Equal(0f, Offer.transform.position.x, 3);
            // Pressing LeftTrack while the offer is up leaves CurrentRacePointer at 4.
            Press("LeftTrack");
            Assert.Equal(4, KGS.CurrentRacePointer);

            Press("ProceedToVideo");
            // Half a second removes the tint and shows the ad, but the scene has not changed yet.
            // Running for Ads.VideoSeconds then lets the video end.
            Run(0.5f);
            Assert.False(TintScreen.activeSelf);
            Assert.True(Logged("AdsManager.ShowAds: FreeLevel"));
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Run(Ads.VideoSeconds);

            Assert.True(_PGS.IsVideoKart);
            // Kart number 1 matches the Karts[1] texture that the offer showed.
            Assert.Equal(1, _PGS.VideoKartNumber);
            Assert.Equal(Track.Track2, _PGS.PlayerProgress.CurrentTrack);
            Assert.Equal("02_Florida", KGS.NextScene);
            Assert.Equal("WaitScene", Application.loadedLevelName);
        }

        [Fact]
        public void AFailedVideoAlertsAndAnAdResultWithNoOfferOpenDoesNothing()
        {
            OpenOffer();
            // Going offline before ProceedToVideo makes the video fail.
            Application.internetReachability = NetworkReachability.NotReachable;

            Press("ProceedToVideo");
            Run(1);

            Assert.True(Logged("Network error"));
            Assert.False(RaceMenu.IsNotificationActive);
            Assert.False(_PGS.IsVideoKart);
            // An ad-completed notification posted after the offer has closed must not grant the
            // kart or change the scene.
            NotificationCentre.Me.PostNotification(new Notification(Ads, "AdCompletedEvent", IxlaVel.Gaming.Engine.Ads.AdsManager.NetworkName));
            Assert.False(_PGS.IsVideoKart);
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void ClosingTheOfferStartsTheSameRaceWithoutTheVideoKart()
        {
            OpenOffer();

            Press("CloseNotification");
            Run(1);

            Assert.False(_PGS.IsVideoKart);
            Assert.False(RaceMenu.IsNotificationActive);
            Assert.False(TintScreen.activeSelf);
            // Closing the offer moves it from x 0 back to x 20.
            Assert.Equal(20f, Offer.transform.position.x, 3);
            Assert.Equal(RaceType.Sprint, _PGS.PlayerProgress.CurrentRace);
            Assert.Equal("02_Florida", KGS.NextScene);
            Assert.Equal("WaitScene", Application.loadedLevelName);
        }

        [Fact]
        public void InARaceSceneTheOfferShowsTheNextRaceButtonForTheRaceType()
        {
            StartGame();
            NewScene();
            Application.LoadLevel("01_France");
            GameOver gameOver = null;
            Build("GameOver", go => { gameOver = go.AddComponent<GameOver>(); FillInspector(gameOver); });
            // All of GameOver's child buttons start inactive, so the asserts below see only what
            // the offer turns on.
            foreach (Transform button in gameOver.transform) button.gameObject.SetActive(false);
            BuildOffer();
            KGS.SelectedLeague = 0;
            // League 0, race pointer 4: the same fifth race as in OpenOffer, but started here from
            // a race scene.
            KGS.CurrentRacePointer = 4;
            Run(0.1f);

            Press("BringVideoNotification", "1");
            Press("SetNotification", "1");
            Press("CloseNotification");

            // With the argument "1", closing the offer turns on the general next-race button and
            // the sprint one, not lap or knockout.
            Assert.True(gameOver.NextRaceObject.activeSelf);
            Assert.True(gameOver.NextSprintRaceObject.activeSelf);
            Assert.False(gameOver.NextLapRaceObject.activeSelf);
            Assert.False(gameOver.NextKnockOutRaceObject.activeSelf);
            Run(0.5f);
            // After half a second the offer object is gone. The scene stays on the race, with
            // 02_Florida queued as the next scene.
            Assert.Null(GameObject.Find("NotificationVideo"));
            Assert.Equal("01_France", Application.loadedLevelName);
            Assert.Equal("02_Florida", KGS.NextScene);
        }
    }
}
