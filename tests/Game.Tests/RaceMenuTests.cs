/*
 * Exercises the single-player race menu: which race, track and kart it shows from saved progress,
 * how the league, track and kart pickers move and stop at their ends, when a locked choice keeps
 * StartRace from doing anything, and how the back button leaves. Progress fields are set in the
 * callback given to OpenRaceMenu before the menu reads them. A start that goes through leaves the
 * game in WaitScene with KGS.NextScene naming the track scene, and the choice is saved.
 */
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The race menu.</summary>
    public class RaceMenuTests : RaceMenuScene
    {
        [Fact]
        public void AnOpenRaceIsSavedAndItsTrackLoadsThroughWaitScene()
        {
            // League 1's fifth race with the next kart, Razor, already owned: no video offer.
            OpenRaceMenu(progress =>
            {
                // Race index 4 of league 0 shows a Sprint Race on the second track texture, whose
                // scene is 02_Florida.
                progress.raceManager.TrackAndRaceInfo[0].CurrentRaceIndex = 4;
                progress.IsKartUnlocked[1] = true;
            });

            Assert.Equal("Sprint Race", Races.TrackText.text);
            Assert.Equal("Unlocks Knockout Race on Express Avenue track", Races.InfoText.text);
            Assert.Equal("Blizter", Races.KartText.text);
            Assert.Same(Tracks[1], Races.SelectedTrackRend.material.mainTexture);
            Assert.False(Races.LockedObjectTrack.activeSelf);

            Press("StartRace");

            Assert.Equal("WaitScene", Application.loadedLevelName);
            Assert.Equal("02_Florida", KGS.NextScene);
            Assert.False(RaceMenu.IsNotificationActive);
            // A fresh scene and StartGame read progress back, so the chosen track and race type
            // must have been saved.
            NewScene();
            StartGame();
            Assert.Equal(Track.Track2, _PGS.PlayerProgress.CurrentTrack);
            Assert.Equal(RaceType.Sprint, _PGS.PlayerProgress.CurrentRace);
        }

        [Fact]
        public void LockedRaceLeagueOrKartDoesNotStartUntilTheLeagueBeforeIsFinished()
        {
            OpenRaceMenu();

            // The next race is locked, so the start press that follows has no effect and the test
            // stays in the menu.
            Press("RightTrack");
            Assert.True(Races.LockedObjectTrack.activeSelf);
            Assert.Equal("Lap Race", Races.TrackText.text);
            Press("StartRace");

            Press("LeagueSelect", "2");
            Assert.Equal("League locked!\nComplete previous league to unlock", Races.TrackText.text);
            // Choosing league 2 moves the league arrow to local x 2, whitens that league's label
            // and greys league 1's.
            Assert.Equal(2f, Races.ArrowLeague.transform.localPosition.x);
            Assert.Equal(Color.white, GameObject.Find("League2TextButton").GetComponent<TextMesh>().color);
            Assert.Equal(Grey, GameObject.Find("League1TextButton").GetComponent<TextMesh>().color);
            Press("StartRace");

            Press("LeagueSelect", "1");
            Press("RightKart");
            Assert.Equal("Kart locked!\nComplete league 1 to unlock", Races.KartText.text);
            Assert.True(Races.LockedObjectKart.activeSelf);
            Press("StartRace");
            Assert.Equal("MainMenu", Application.loadedLevelName);

            // Once league 1 is finished, league 2 and Razor open; league 2's current race is a Lap
            // Race on 04_Istanbul, and Kart_2 is saved as the kart.
            _PGS.PlayerProgress.IsLeague1Finished = true;
            Press("LeagueSelect", "2");
            Assert.Equal("Razor", Races.KartText.text);
            Assert.Equal("Lap Race", Races.TrackText.text);
            Press("StartRace");

            Assert.Equal("04_Istanbul", KGS.NextScene);
            Assert.Equal(Kart.Kart_2, _PGS.PlayerProgress.CurrentKart);
            Assert.Equal("WaitScene", Application.loadedLevelName);
        }

        [Fact]
        public void ItOpensOnTheSavedLeaguesCurrentRaceAndThePickersStopAtTheirEnds()
        {
            OpenRaceMenu(progress =>
            {
                // SelectedLeague 3 is the fourth league; its race index 4 shows as pointer 4 with
                // the fifth track pointer red.
                progress.SelectedLeague = 3;
                progress.IsLeague3Finished = true;
                progress.raceManager.TrackAndRaceInfo[3].CurrentRaceIndex = 4;
            });

            Assert.Equal(4, KGS.CurrentRacePointer);
            Assert.Equal(4f, Races.ArrowLeague.transform.localPosition.x);
            Assert.Equal(Red, Races.TrackPointer5.material.color);
            Assert.Equal("Lap Race", Races.TrackText.text);

            // Two right presses from 4 stop at 5, the last race, whose right arrow turns grey.
            Press("RightTrack");
            Press("RightTrack");
            Assert.Equal(5, KGS.CurrentRacePointer);
            Assert.Equal(Grey, Races.ArrowRightTrack.material.color);
            Assert.Equal("Claim the championship!", Races.InfoText.text);
            Press("LeagueSelect", "1");
            // In league 1 five presses reach the reward race; six left presses then stop at 0 with
            // the left arrow grey.
            for (int i = 0; i < 5; i++) Press("RightTrack");
            Assert.Equal("Reward race : Unlocks League 2 and Razor", Races.InfoText.text);
            for (int i = 0; i < 6; i++) Press("LeftTrack");
            Assert.Equal(0, KGS.CurrentRacePointer);
            Assert.Equal(Grey, Races.ArrowLeftTrack.material.color);
            Assert.Equal(Red, Races.TrackPointer1.material.color);

            // Five right kart presses stop at the fifth kart (index 4), which is locked; five left
            // presses come back to Blizter, the first.
            for (int i = 0; i < 5; i++) Press("RightKart");
            Assert.Equal(Grey, Races.ArrowRightKart.material.color);
            Assert.Equal("Kart locked!\nComplete league 4 to unlock", Races.KartText.text);
            Assert.Same(Karts[4], Races.SelectedKartRend.material.mainTexture);
            for (int i = 0; i < 5; i++) Press("LeftKart");
            Assert.Equal(Grey, Races.ArrowLeftKart.material.color);
            Assert.Equal(Red, Races.ArrowRightKart.material.color);
            Assert.Equal("Blizter", Races.KartText.text);
        }

        [Fact]
        public void BackSlidesOutReopensTheMainMenuAndShowsAnAd()
        {
            OpenRaceMenu();
            // Thirty seconds are run and the ad count is read just before Back, so only the ad
            // that Back shows is counted.
            Run(30);
            int ads = CountLogged("AdsManager.ShowAds: MainMenu");

            Press("BackButtonRace");
            Run(1);

            // Back slides the menu out to x 20 and moves its top panel to local y 3.
            Assert.Equal(20f, Races.transform.position.x, 3);
            Assert.Equal(3f, Races.TopPanel.transform.localPosition.y, 3);
            Assert.True(MainMenuObject.activeSelf);
            Assert.Equal(ads + 1, CountLogged("AdsManager.ShowAds: MainMenu"));
        }
    }
}
