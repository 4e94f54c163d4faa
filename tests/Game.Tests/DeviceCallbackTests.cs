/*
 * Starts the game, finds the PGS object and sends it the messages a device would, then checks that
 * both notification payloads are logged as JSON under their event names, that the network mode
 * string is kept on _PGS, and that an "OK" alert button leaves IsAlreadyRated false.
 */
using System.Collections;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>What the native side sends to the startup scene's PGS object.</summary>
    public class DeviceCallbackTests : GameTest
    {
        GameObject pgs;

        void StartOnDevice()
        {
            StartGame();
            pgs = GameObject.Find("PGS");
        }

        [Fact]
        public void PayloadsAreLoggedNetworkModeIsKeptAndAnAlertButtonWithNoReviewPromptChangesNothing()
        {
            StartOnDevice();

            pgs.SendMessage("remoteNotificationReceivedAtLaunchEvent", new Hashtable { { "offer", "track2" } });
            pgs.SendMessage("remoteNotificationReceivedEvent", new Hashtable { { "offer", "kart5" } });
            pgs.SendMessage("ReceivedNetworkMode", "WIFI");
            pgs.SendMessage("alertButtonClicked", "OK");

            Assert.True(Logged("AppLaunchFromRemoteNotification {\"offer\":\"track2\"}"));
            Assert.True(Logged("RemoteNotificationReceived {\"offer\":\"kart5\"}"));
            Assert.Equal("WIFI", _PGS.NetworkMode);
            Assert.False(_PGS.PlayerProgress.IsAlreadyRated);
        }
    }
}
