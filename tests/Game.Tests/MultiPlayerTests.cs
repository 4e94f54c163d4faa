/*
 * Drives the multiplayer menus through their buttons and checks what each path leaves behind:
 * ghost files downloaded from the local server, the progress fields for a ghost race, the alerts
 * that are logged, and the scene that loads after WaitScene. Ghosts are put on the server with
 * AddGhost and progress is changed in the callback given to the scene opener, both before the menu
 * reads them. Each later step is a named button press followed by Run or RunUntil, so the order of
 * presses and frames decides what the menu has seen.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The multiplayer ghost race, up to its start through WaitScene.</summary>
    public class MultiPlayerTests : OnlineMenuTest
    {
        [Fact]
        public void ConnectedPlayerGetsThreeGhostsFromTheServerAndStartsTheGhostRaceOnTheChosenTrackAndKart()
        {
            // Three ghosts are on Track2 and one on Track3; the file checks and the count of three
            // completed downloads below expect only the three Track2 ghosts to be fetched.
            AddGhost("ghost-bo", "Bo", Track.Track2, Kart.Kart_3);
            AddGhost("ghost-guest", "Guest 77", Track.Track2, Kart.Kart_1);
            AddGhost("ghost-cy", "Cy", Track.Track2, Kart.Kart_5);
            AddGhost("ghost-other-track", "Di", Track.Track3, Kart.Kart_2);
            OpenMultiPlayerScene(progress =>
            {
                // Race index 1 of league 0 puts the picker on Track2, and finishing league 1 opens
                // the kart that RightMultiPlayerKart then picks, which is checked below as Kart_2.
                progress.raceManager.TrackAndRaceInfo[0].CurrentRaceIndex = 1;
                progress.IsLeague1Finished = true;
            });
            Press("OpenMultiPlayerMenu");
            Press("RightMultiPlayerKart");
            Run(1);
            int completions = 0;
            // The private static WebClient is read by reflection so each finished download can be
            // counted; the handler is added before the start press so no completion is missed.
            var downloads = (WebClient)typeof(_PGS).GetField("webClient", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            downloads.DownloadFileCompleted += (sender, e) => Interlocked.Increment(ref completions);

            Press("StartMultiPlayerRace");
            Run(0.1f);
            // With no signed-in account the start press only logs the connect prompt, and no race
            // begins.
            Assert.True(Logged("Connect with facebook!"));

            // Signing in and pressing ConnectNow on the alert lets the menu fetch the ghosts;
            // RunUntil keeps stepping frames until WaitScene is loaded.
            SignInAccount();
            PressAlertButton("ConnectNow");
            RunUntil(() => Application.loadedLevelName == "WaitScene");

            string[] racers = { Texts["MultiPlayer1Text"].text, Texts["MultiPlayer2Text"].text, Texts["MultiPlayer3Text"].text };
            Assert.Contains("Bo", racers);
            Assert.Contains("Cy", racers);
            // Whichever name is neither Bo nor Cy must come from _PGS.RandomNames, and Single also
            // fails unless exactly one such name is shown.
            Assert.Contains(racers.Single(name => name != "Bo" && name != "Cy"), _PGS.RandomNames);
            Assert.DoesNotContain("", _PGS.RandomNames);
            Assert.All(new[] { "ghost-bo", "ghost-guest", "ghost-cy" }, name => Assert.True(File.Exists(Path.Combine(DataFolder, name + ".xml"))));
            Assert.Equal(RaceType.GhostRace, _PGS.PlayerProgress.CurrentRace);
            Assert.Equal(Track.Track2, _PGS.PlayerProgress.CurrentTrack);
            Assert.Equal(Kart.Kart_2, _PGS.PlayerProgress.CurrentKart);
            Assert.Equal(3, completions);  // the download's completion leaves the thread it runs on working

            // A WaitScene object is added to the loaded WaitScene so its code runs; a tenth of a
            // second later it has moved on to 02_Florida.
            Make("WaitScene", typeof(WaitScene));
            Run(0.1f);

            Assert.Equal("02_Florida", Application.loadedLevelName);
        }

        [Fact]
        public void PickersFollowTheLocksAndALockedTrackDoesNotStart()
        {
            OpenMultiPlayerScene();
            Press("OpenMultiPlayerMenu");
            Run(1);
            Assert.False(MultiPlayer.LockedObjectTrack.activeSelf);

            // Three presses leave the pointer at 2, a locked race, so the lock shows and the right
            // arrow is no longer white.
            Press("RightMultiPlayerTrack");
            Press("RightMultiPlayerTrack");
            Press("RightMultiPlayerTrack");

            Assert.Equal(2, KGS.CurrentRacePointer);
            Assert.True(MultiPlayer.LockedObjectTrack.activeSelf);
            Assert.NotEqual(Color.white, Renderers["ArrowRightTrack"].material.color);
            Assert.Equal(Color.white, Renderers["TrackPointer1"].material.color);

            // Starting on a locked race shows no connect prompt and leaves the window out at x 20.
            Press("StartMultiPlayerRace");
            Run(1);

            Assert.False(Logged("Connect with facebook!"));
            Assert.Equal(20f, MultiPlayerWindow.transform.position.x);

            // League 2 (index 1) and the next kart stay locked until league 1 is finished, and
            // both pickers show their lock texts.
            Press("LeagueMultiPlayerSelect", "2");
            Press("RightMultiPlayerKart");

            Assert.Equal(1, KGS.SelectedLeague);
            Assert.Equal("League locked!\nComplete previous league to unlock", MultiPlayer.TrackText.text);
            Assert.Equal("Kart locked!\nComplete league 1 to unlock", MultiPlayer.KartText.text);
            Assert.True(MultiPlayer.LockedObjectKart.activeSelf);
        }

        [Fact]
        public void TooFewGhostsOrNoServerAlertAndCloseTheWindowAndOfflineWarns()
        {
            // Only two ghosts are on Track1, fewer than the three a race is shown to use in the
            // first test.
            AddGhost("ghost-bo", "Bo", Track.Track1, Kart.Kart_3);
            AddGhost("ghost-cy", "Cy", Track.Track1, Kart.Kart_5);
            SignInAccount();
            OpenMultiPlayerScene();
            Press("OpenMultiPlayerMenu");
            Run(1);

            // With too few ghosts the fetch ends in the Network error alert; a further second lets
            // the window slide back to x 20, while no ghost race is set and no download is
            // flagged.
            Press("FacebookLoginClick");
            RunUntil(() => Logged("Network error"));
            Run(1);

            Assert.Equal(20f, MultiPlayerWindow.transform.position.x, 3);
            Assert.Equal(0f, MultiPlayer.transform.position.x);
            Assert.NotEqual(RaceType.GhostRace, _PGS.PlayerProgress.CurrentRace);
            Assert.False(MultiPlayerMenuNew.IsDownLoadGhostFiles);

            // Stopping the server and clearing the log makes this second Network error come from
            // the failed request alone.
            Server.Stop();
            Log.Clear();
            Press("StartMultiPlayerRace");
            RunUntil(() => Logged("Network error"));
            Run(1);

            Assert.Equal(20f, MultiPlayerWindow.transform.position.x, 3);
            Assert.Equal("MainMenu", Application.loadedLevelName);

            // With no network the warning is logged on the press itself, before any frame runs.
            Application.internetReachability = NetworkReachability.NotReachable;
            Press("StartMultiPlayerRace");

            Assert.True(Logged("Fast internet connection needed!"));
        }

        [Fact]
        public void OlderMenuRefusesALockedKartAsksToConnectWarnsOfflineAndElseStartsAGhostRaceOnTrack1WithTheChosenKart()
        {
            // In the older menu each start is refused in turn: first for a locked kart, then for a
            // missing user ID, then for no network, and each refusal only logs an alert.
            OpenOlderMultiPlayerScene();

            Press("RightMultiPlayerKart");
            Press("StartMultiPlayerRace");
            Assert.True(Logged("Kart locked!"));

            Press("LeftMultiPlayerKart");
            // An empty UserID counts as not connected.
            _PGS.CurrentProfile.UserID = string.Empty;
            Press("StartMultiPlayerRace");
            Assert.True(Logged("Connect with facebook!"));

            _PGS.CurrentProfile.UserID = "1001";
            Application.internetReachability = NetworkReachability.NotReachable;
            Press("StartMultiPlayerRace");
            Assert.True(Logged("Fast internet connection needed!"));
            Assert.Equal("MainMenu", Application.loadedLevelName);

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // Finishing league 1 opens Kart_2, so the same right press now leads to a ghost race
            // that loads 01_France, with no ghosts put on the server.
            _PGS.PlayerProgress.IsLeague1Finished = true;
            Press("RightMultiPlayerKart");
            Press("StartMultiPlayerRace");
            Make("WaitScene", typeof(WaitScene));
            Run(0.1f);

            Assert.Equal(RaceType.GhostRace, _PGS.PlayerProgress.CurrentRace);
            Assert.Equal(Kart.Kart_2, _PGS.PlayerProgress.CurrentKart);
            Assert.Equal("01_France", Application.loadedLevelName);
        }
    }
}
