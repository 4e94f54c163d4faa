/*
 * Sends the native token message to the PGS object and checks that the token is stored and written
 * by the local server to devices.txt, and that with the server stopped a submit error is logged
 * instead.
 */
using System.IO;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The device token the native side sends is registered with the push server.</summary>
    public class PushRegistrationTests : OnlineMenuTest
    {
        [Fact]
        public void DeviceTokenIsRegisteredWithThePushServerAndAnUnreachableServerIsLogged()
        {
            StartGame();
            GameObject pgs = GameObject.Find("PGS");

            // The message name must match the receiver's method name exactly, because SendMessage
            // looks the method up by name.
            pgs.SendMessage("remotenotficationRegistrationSucceeded", "token-42");
            RunUntil(() => Logged("Device Token submit response"));

            Assert.Equal("token-42", _PGS.DeviceToken);
            Assert.Equal("ios com.garvizo.gokartsultimate token-42\n", File.ReadAllText(Path.Combine(Server.Folder, "devices.txt")));

            Server.Stop();
            pgs.SendMessage("remotenotficationRegistrationSucceeded", "token-43");
            RunUntil(() => Logged("DeviceToken submit error"));

            Assert.True(Logged("DeviceToken submit error"));
        }
    }
}
