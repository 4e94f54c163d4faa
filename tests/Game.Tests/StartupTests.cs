using System.IO;
using IxlaVel.Gaming.Engine;
using IxlaVel.Gaming.Util;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>J1: the startup scene's PGS loads or creates the saved game and hands over to the menu.</summary>
    public class StartupTests : GameTest
    {
        string ProfileFile { get { return Path.Combine(DataFolder, "GarviZoDetail.gpdi"); } }
        string ProgressFile { get { return Path.Combine(DataFolder, "PlayerProfile.gpdi"); } }

        [Fact]
        public void FirstStartWritesEncryptedFilesAndSecondStartReadsThemBack()
        {
            StartGame();

            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.True(Logged("Game Launch {\"GameLaunch\":\"download\"}"));
            Assert.DoesNotContain("<?xml", File.ReadAllText(ProfileFile));
            Assert.DoesNotContain("<?xml", File.ReadAllText(ProgressFile));

            _PGS.PlayerProgress.Coins = 1234;
            _PGS.SavePlayerPreferences();
            NewScene();
            Log.Clear();

            StartGame();

            Assert.Equal(1234, _PGS.PlayerProgress.Coins);
            Assert.True(_PGS.CurrentProfile.IsDownloaded);
            Assert.True(Logged("Game Launch {\"GameLaunch\":\"launch\"}"));
        }

        [Fact]
        public void ProgressFileThatDoesNotDecryptLeavesDefaultProgress()
        {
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
            Application.internetReachability = NetworkReachability.NotReachable;

            StartGame();

            Assert.True(MultiPlayerFacebookLoginAndData.IsAlreadyLoggedIn);
            Assert.Equal("WaitScene", Application.loadedLevelName);
            Assert.Equal("MainMenu", KGS.NextScene);
            Assert.Equal("Ana", _PGS.CurrentProfile.FirstName);
        }

        [Fact]
        public void EncryptionRoundTripsAndAWrongKeyDoesNotGiveTheTextBack()
        {
            string text = "<Profile><FirstName>Ana</FirstName></Profile>";
            string sealedText = Encryption.Encrypt(text, "key one");

            Assert.NotEqual(text, sealedText);
            Assert.Equal(text, Encryption.Decrypt(sealedText, "key one"));
            string wrong = null;
            try { wrong = Encryption.Decrypt(sealedText, "key two"); } catch (System.Security.Cryptography.CryptographicException) { }
            Assert.NotEqual(text, wrong);
        }

        [Fact]
        public void ProgressSurvivesTheXmlRoundTripWithTheWholeCareer()
        {
            _PGS.CurrentProfile = new Profile();
            var progress = new PlayerPreferance();
            progress.raceManager.TrackAndRaceInfo[1].CurrentRaceIndex = 3;

            string xml = GameEngine.Serialize(typeof(PlayerPreferance), progress, SerializationType.XML);
            GameEngine.SavePlayerData(_PGS.CurrentProfile.ProgressFileName, xml);
            var back = (PlayerPreferance)GameEngine.Deserialize(typeof(PlayerPreferance), xml, SerializationType.XML);

            Assert.Equal(4, back.raceManager.TrackAndRaceInfo.Count);
            Assert.All(back.raceManager.TrackAndRaceInfo, league => Assert.Equal(6, league.raceProperty.Count));
            Assert.Equal(Track.Track1, back.raceManager.TrackAndRaceInfo[0].raceProperty[0].track);
            Assert.Equal(Track.Track12, back.raceManager.TrackAndRaceInfo[3].raceProperty[5].track);
            Assert.Equal(RaceType.Knockout, back.raceManager.TrackAndRaceInfo[0].raceProperty[0].race);
            Assert.Equal(3, back.raceManager.TrackAndRaceInfo[1].CurrentRaceIndex);
        }
    }
}
