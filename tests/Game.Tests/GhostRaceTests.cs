/*
 * Tests that a ghost race on Track1 loads three recorded ghost files from the data folder when the
 * track scene is built, names each rival after its rider and replays the run after the start line.
 * A missing file instead raises an alert and goes back to the main menu by way of the wait scene.
 * DownloadGhosts must run before BuildTrackScene, since the scene reads the names, file names and
 * race type it leaves in _PGS.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A ghost race in the track scene replays three recorded runs.</summary>
    public class GhostRaceTests : TrackSceneTest
    {
        /// <summary>
        /// What the multiplayer menu leaves for a ghost race on Track1: the ghost files in the data
        /// folder as _PGS.SaveGhostData writes them (runs recorded every 0.1 s heading +z from the
        /// start line), their names and riders, and no ghost loaded yet.
        /// </summary>
        void DownloadGhosts(int count)
        {
            StartGame();
            _PGS.RandomNamesSetted = new List<string> { "Rider0", "Rider1", "Rider2" };
            // All three file names are set even when fewer files are written, so with a count of 2
            // the scene still asks for ghost2 and finds no file.
            for (int i = 0; i < 3; i++) _PGS.GhostFileNames[i] = "ghost" + i;
            for (int i = 0; i < count; i++)
            {
                var run = new GhostData { track = Track.Track1, kart = Kart.Kart_3 };
                // Forty samples, one metre apart along +z and starting TrackRadius behind the
                // centre, so a replay that advances one sample per 0.1 s covers 10 units a second.
                for (int sample = 0; sample < 40; sample++)
                {
                    run.Positions.Add(TrackCentre + new Vector3(0, 0, sample - TrackRadius));
                    run.Rotations.Add(Quaternion.identity);
                    run.Speed.Add(10);
                }
                GameEngine.SavePlayerData("ghost" + i, GameEngine.Serialize(typeof(GhostData), run, SerializationType.XML), ".xml", true);
            }
            _PGS.InUseGhostData = new List<GhostData>();
            _PGS.PlayerProgress.CurrentTrack = Track.Track1;
            _PGS.PlayerProgress.CurrentRace = RaceType.GhostRace;
        }

        [Fact]
        public void ThreeGhostsLoadAndReplayTheirRecordedRuns()
        {
            DownloadGhosts(3);
            BuildTrackScene();
            GameObject[] ghosts = Rivals.ToArray();
            Assert.Equal(new[] { "Rider0", "Rider1", "Rider2" }, ghosts.Select(g => g.name));
            // Building the scene uses up the downloaded files: ghost0.xml is no longer in the data
            // folder afterwards.
            Assert.False(File.Exists(Path.Combine(DataFolder, "ghost0.xml")));

            RunCountdown();
            CrossStartLine(ghosts[0]);
            Run(3);
            // Three seconds at 10 units a second allow up to about 30 units, so the lower bound of
            // 5 checks that the ghost has moved and the upper bound checks that it is not ahead of
            // its recording.
            Assert.InRange(ghosts[0].transform.position.z - StartLine.transform.position.z, 5, 30);
            Assert.InRange(Vector3.Angle(ghosts[0].transform.forward, Vector3.forward), 0, 10);

            CrossStartLine(Player);
            DriveLap(Player);
            Wait(9);
            // At the end of the race the game over screen slides to x 0, while the unlock screen
            // stays off screen at x 20.
            Assert.Equal(0f, GameOverScreen.transform.position.x, 3);
            Assert.Equal(20f, Unlock.transform.position.x, 3);
        }

        [Fact]
        public void FewerThanThreeGhostsAlertAndGoBackToMainMenuThroughWaitScene()
        {
            DownloadGhosts(2);
            BuildTrackScene();
            Assert.True(Logged("EtceteraAndroid.showAlert: ServerError! | Please try again | Ok"));
            Assert.Equal("MainMenu", KGS.NextScene);
            // The scene change has already happened here, with MainMenu stored as the next scene.
            // The following lines rebuild the wait scene to check that it then loads that stored
            // scene.
            Assert.Equal("WaitScene", Application.loadedLevelName);
            NewScene();
            Make("WaitScene", typeof(WaitScene));
            Run(0.1f);
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }
    }
}
