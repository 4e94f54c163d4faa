/*
 * Checks game startup from the saved-data side. The first start writes the profile and progress
 * files in a form that is not plain XML, and a second start reads them back. A progress file that
 * cannot be read leaves default progress. An offline Facebook profile enters through WaitScene.
 * NewScene between two StartGame calls acts as a relaunch, so the second start reads only what the
 * first one saved.
 */
using System.IO;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The startup scene's PGS loads or creates the saved game and hands over to the menu.</summary>
    public class StartupTests : GameTest
    {
        /// <summary>
        /// Both paths sit under DataFolder. ProgressFile is the file the second test overwrites.
        /// </summary>
        string ProfileFile { get { return Path.Combine(DataFolder, "GarviZoDetail.gpdi"); } }
        string ProgressFile { get { return Path.Combine(DataFolder, "PlayerProfile.gpdi"); } }

        [Fact]
        public void FirstStartWritesEncryptedFilesAndSecondStartReadsThemBack()
        {
            StartGame();

            Assert.Equal("MainMenu", Application.loadedLevelName);
            // The launch log says "download" on a first start and "launch" on a later one, which
            // tells the two starts apart.
            Assert.True(Logged("Game Launch {\"GameLaunch\":\"download\"}"));
            Assert.DoesNotContain("<?xml", File.ReadAllText(ProfileFile));
            Assert.DoesNotContain("<?xml", File.ReadAllText(ProgressFile));

            _PGS.PlayerProgress.Coins = 1234;
            _PGS.SavePlayerPreferences();
            NewScene();
            // Clearing the log ensures that the "launch" entry checked at the end comes from the
            // second start.
            Log.Clear();

            StartGame();

            Assert.Equal(1234, _PGS.PlayerProgress.Coins);
            Assert.True(_PGS.CurrentProfile.IsDownloaded);
            Assert.True(Logged("Game Launch {\"GameLaunch\":\"launch\"}"));
        }

        [Fact]
        public void ProgressFileThatDoesNotDecryptLeavesDefaultProgress()
        {
            // Plain text that is not in the saved format. The expected result is the defaults: 250
            // coins and Track1.
            File.WriteAllText(ProgressFile, "not the saved progress");

            StartGame();

            Assert.Equal(250, _PGS.PlayerProgress.Coins);
            Assert.Equal(Track.Track1, _PGS.PlayerProgress.CurrentTrack);
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void FacebookProfileWithoutSessionEntersWithItsSavedNameWhenOffline()
        {
            StartGame();
            _PGS.CurrentProfile.RegType = "Facebook";
            _PGS.CurrentProfile.Status = "LOGIN";
            _PGS.CurrentProfile.FirstName = "Ana";
            _PGS.SaveLoginInformation();
            NewScene();
            // The profile is saved as a logged-in Facebook user before the relaunch. Going offline
            // then means the start must rely on the saved name.
            Application.internetReachability = NetworkReachability.NotReachable;

            StartGame();

            Assert.True(MultiPlayerFacebookLoginAndData.IsAlreadyLoggedIn);
            Assert.Equal("WaitScene", Application.loadedLevelName);
            Assert.Equal("MainMenu", KGS.NextScene);
            Assert.Equal("Ana", _PGS.CurrentProfile.FirstName);
        }
    }
}
