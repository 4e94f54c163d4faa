/*
 * Plays a knockout race until the player is knocked out and follows the finish screen, its fade
 * and the game-over screen, then drives the unlock screen with BringKartUnlock and
 * BringTrackUnlock presses and checks its textures, texts, league markers, share messages and
 * exit. Screen positions are compared on x to three decimals.
 */
using System.Linq;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The finish and unlock screens.</summary>
    public class FinishScreenTests : TrackSceneTest
    {
        /// <summary>
        /// An object that is not found fails the test with a NullReferenceException rather than an
        /// assert message.
        /// </summary>
        static Renderer Find(string name) { return GameObject.Find(name).GetComponent<Renderer>(); }

        [Fact]
        public void AKnockedOutPlayerSeesPlaceAndScoreWithoutMedalThenTheGameOverScreen()
        {
            GameObject[] rivals = StartKnockout();
            Pass(Player, 2);
            Wait(23);
            // After rival 0's six passes the knockout text must be up for the player.
            Pass(rivals[0], 6);
            Assert.Equal("You have been knocked out", GameObject.Find("KnockOutText").GetComponent<exSpriteFont>().text);

            Wait(2);
            Assert.Equal("4th", Find("uiTexPositionRaceFinish").material.mainTexture.name);
            Assert.Equal(1f, Find("RaceFinishBg").material.color.a);
            Assert.Equal(PlayerCalculations.Score.ToString(), FinishScreen.GetComponent<RaceFinishScreen>().ScoreText.text);
            // The time must read zero minutes and zero seconds with three digits of milliseconds.
            Assert.Matches(@"^00:00\.\d{3}$", FinishScreen.GetComponent<RaceFinishScreen>().TimeText.text);
            Assert.Null(GameObject.Find("MedalParent"));
            Assert.Equal("lost", Music.clip.name);

            // Four more seconds fade the background to transparent, and 1.5 s after that the
            // game-over screen sits at x 0.
            Wait(4);
            Assert.Equal(0f, Find("RaceFinishBg").material.color.a);
            Wait(1.5f);
            Assert.Equal(0f, GameOverScreen.transform.position.x, 3);
            // A knockout loss leaves the first track's race index at 0.
            Assert.Equal(0, _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[0].CurrentRaceIndex);
        }

        [Fact]
        public void UnlockScreenNamesTheKartAndLeagueOrTheNextRaceAndShares()
        {
            OpenTrackScene(0, 0);
            _PGS.PlayerProgress.SelectedLeague = 1;
            // With SelectedLeague 1, kart "1" shows the Kart2 texture, "League 2" and only the
            // second league marker; kart "4" hides the kart object.
            Press("BringKartUnlock", "1");
            Assert.False(UnlockScreen.TrackObj.activeSelf);
            Assert.Equal("Kart2", UnlockScreen.KartObj.GetComponent<Renderer>().material.mainTexture.name);
            Assert.Equal("League 2", UnlockScreen.LeagueText.text);
            Assert.Equal(new[] { false, true, false, false }, UnlockScreen.LeagueObjects.Select(o => o.activeSelf));
            Press("NotificationShare");
            Assert.True(Logged("I have unlocked an awesome new Kart - Razor"));

            Press("BringKartUnlock", "4");
            Assert.False(UnlockScreen.KartObj.activeSelf);

            // Track "1" shows the Track2 texture with "League 1" and the first league marker,
            // whatever league is selected.
            Press("BringTrackUnlock", "1");
            Assert.True(UnlockScreen.TrackObj.activeSelf);
            Assert.Equal("Track2", UnlockScreen.TrackObj.GetComponent<Renderer>().material.mainTexture.name);
            Assert.Equal("You have unlocked\nLap Race on\nFull Throttle", UnlockScreen.UnlockText.text);
            Assert.Equal("League 1", UnlockScreen.LeagueText.text);
            Assert.Equal(new[] { true, false, false, false }, UnlockScreen.LeagueObjects.Select(o => o.activeSelf));
            Press("NotificationShare");
            Assert.True(Logged("I have unlocked Lap Race on Full Throttle"));

            Press("NotificationContinue");
            // After Continue and 1.1 s the unlock screen is at x 20 and the game-over screen at x
            // 0.
            Run(1.1f);
            Assert.Equal(20f, Unlock.transform.position.x, 3);
            Assert.Equal(0f, GameOverScreen.transform.position.x, 3);
        }
    }
}
