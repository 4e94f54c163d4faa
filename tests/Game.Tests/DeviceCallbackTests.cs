using System.Collections;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>J15: what the native side sends to the startup scene's PGS object.</summary>
    public class DeviceCallbackTests : GameTest
    {
        GameObject pgs;

        void StartOnDevice()
        {
            StartGame();
            pgs = GameObject.Find("PGS");
        }

        [Fact]
        public void PayloadsAreLoggedNetworkModeIsKeptAndOkOnTheReviewPromptMarksTheGameRated()
        {
            StartOnDevice();

            pgs.SendMessage("remoteNotificationReceivedAtLaunchEvent", new Hashtable { { "offer", "track2" } });
            pgs.SendMessage("remoteNotificationReceivedEvent", new Hashtable { { "offer", "kart5" } });
            pgs.SendMessage("ReceivedNetworkMode", "WIFI");
            _PGS.IsInReview = true;
            pgs.SendMessage("alertButtonClicked", "Ok!");

            Assert.True(Logged("AppLaunchFromRemoteNotification {\"offer\":\"track2\"}"));
            Assert.True(Logged("RemoteNotificationReceived {\"offer\":\"kart5\"}"));
            Assert.Equal("WIFI", _PGS.NetworkMode);
            Assert.True(_PGS.PlayerProgress.IsAlreadyRated);
            Assert.False(_PGS.IsInReview);
        }

        [Fact]
        public void ReviewPromptTakesEveryOkSpellingCancelOnlyClosesAndNoPromptIgnoresButtons()
        {
            StartOnDevice();

            foreach (string ok in new[] { "OK", "Ok", "OK!" })
            {
                _PGS.PlayerProgress.IsAlreadyRated = false;
                _PGS.IsInReview = true;
                pgs.SendMessage("alertButtonClicked", ok);
                Assert.True(_PGS.PlayerProgress.IsAlreadyRated, ok);
            }

            _PGS.PlayerProgress.IsAlreadyRated = false;
            foreach (string cancel in new[] { "Cancel", "CANCEL" })
            {
                _PGS.IsInReview = true;
                pgs.SendMessage("alertButtonClicked", cancel);
                Assert.False(_PGS.IsInReview, cancel);
            }
            pgs.SendMessage("alertButtonClicked", "OK");
            Assert.False(_PGS.PlayerProgress.IsAlreadyRated);

            _PGS.IsInReview = true;
            pgs.SendMessage("alertButtonClicked", "Later");
            Assert.True(_PGS.IsInReview);
            Assert.False(_PGS.PlayerProgress.IsAlreadyRated);
        }
    }
}
