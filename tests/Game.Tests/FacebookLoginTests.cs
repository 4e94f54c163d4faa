/*
 * Drives the Facebook login through the FacebookLoginClick, RegisterLater and ConnectNow buttons
 * of the main-menu and multiplayer scenes, using FacebookAndroid's signed-in account,
 * Application.internetReachability and saved profiles. The tests check the profile both in memory
 * and as reloaded through LoadLoginInformation, the log lines the flow writes, and which scene or
 * window comes up afterwards.
 */
using IxlaVel.Gaming.Engine;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Facebook login, the guest entry and entering the game.</summary>
    public class FacebookLoginTests : OnlineMenuTest
    {
        [Fact]
        public void SignedInAccountFillsAndSavesTheProfileAndEntersTheMultiplayerRace()
        {
            SignInAccount();
            OpenMultiPlayerScene();

            Press("FacebookLoginClick");
            Run(0.8f);

            // Clearing the in-memory profile before reloading makes the following asserts read
            // only what was saved.
            _PGS.CurrentProfile = null;
            _PGS.LoadLoginInformation();
            Profile profile = _PGS.CurrentProfile;
            Assert.Equal("1001", profile.UserID);
            Assert.Equal("Ana", profile.FirstName);
            Assert.Equal("Lima", profile.LastName);
            Assert.Equal("ana@mail.example", profile.EMailID);
            Assert.Equal("http://graph.example/1001/picture.jpg", profile.PhotoUrl);
            Assert.Equal("LOGIN", profile.Status);
            Assert.Equal("Facebook", profile.RegType);
            Assert.Equal("Ana Lima", KGS.FacebookName);
            // The logged picture URL is the https form, while the saved PhotoUrl keeps http.
            Assert.True(Logged("URL->https://graph.example/1001/picture.jpg"));
            Assert.Equal("Searching for players...", Texts["TextInfo"].text);
            // Compared to three decimals, so the window counts as placed at x 0 despite float
            // drift.
            Assert.Equal(0f, MultiPlayerWindow.transform.position.x, 3);
        }

        [Fact]
        public void AnAccountWithoutEmailEntersAndASecondLoginInTheSameRunAsksAgain()
        {
            // An account with a null email must still log in, with EMailID stored as an empty
            // string.
            FacebookAndroid.signInAccount("1002", "Bo Reis", "Bo", "Reis", null, "https://graph.example/1002/picture.jpg");
            OpenMainMenuScene();

            Press("FacebookLoginClick");
            Assert.Equal("Bo", _PGS.CurrentProfile.FirstName);
            Assert.Equal(string.Empty, _PGS.CurrentProfile.EMailID);
            Assert.Equal("LOGIN", _PGS.CurrentProfile.Status);

            // A second login in the same run asks the account again and overwrites the profile
            // with the new details.
            SignInAccount();
            Press("FacebookLoginClick");
            Assert.Equal("Ana", _PGS.CurrentProfile.FirstName);
            Assert.Equal("ana@mail.example", _PGS.CurrentProfile.EMailID);
        }

        [Fact]
        public void OfflineLoginWarnsAndCanBeTriedAgainOnline()
        {
            SignInAccount();
            // With no reachability the press only warns and opens no session; restoring a LAN
            // connection lets the next press log in.
            Application.internetReachability = NetworkReachability.NotReachable;
            OpenMainMenuScene();

            Press("FacebookLoginClick");

            Assert.True(Logged("Network Failure"));
            Assert.False(FacebookAndroid.isSessionValid());

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Press("FacebookLoginClick");

            Assert.True(FacebookAndroid.isSessionValid());
            Assert.Equal("LOGIN", _PGS.CurrentProfile.Status);
        }

        [Fact]
        public void FailedLoginAlertsTheFirstTimeAndAfterConnectNowEntersWithTheSavedProfile()
        {
            // No account is signed in here, so the login fails.
            OpenMultiPlayerScene();

            Press("FacebookLoginClick");

            Assert.True(Logged("Facebook login failed."));
            Assert.False(Logged("FlurryAnalytics.logEvent: Profile"));

            // Clearing the log lets the following asserts see only what ConnectNow produced.
            Log.Clear();
            PressAlertButton("ConnectNow");

            Assert.False(Logged("Facebook login failed."));
            Assert.True(Logged("FlurryAnalytics.logEvent: Profile"));
            Assert.Equal("Guest Player", _PGS.CurrentProfile.FirstName);
            Assert.True(Logged("Connect with facebook!"));
        }

        [Fact]
        public void RegisterLaterEntersAsTheGuestPlayer()
        {
            OpenMultiPlayerScene();

            Press("RegisterLater");

            _PGS.LoadLoginInformation();
            // Register-later gives first name "Player", while the failed-login path with
            // ConnectNow gives "Guest Player".
            Assert.Equal("Player", _PGS.CurrentProfile.FirstName);
            Assert.Equal("Guest", _PGS.CurrentProfile.RegType);
            Assert.Equal("logout", _PGS.CurrentProfile.Status);
            Assert.True(Logged("Profile {\"Login\":\"Guest\"}"));
            Assert.True(Logged("Connect with facebook!"));
        }

        [Fact]
        public void FacebookProfileWithoutSessionLogsInAgainAtStartAndEntersThroughWaitScene()
        {
            // A Facebook profile with LOGIN status is saved, then a new scene with a signed-in
            // account starts again; the start goes to WaitScene, and the WaitScene component moves
            // on to MainMenu after a tenth of a second.
            StartGame();
            _PGS.CurrentProfile.RegType = "Facebook";
            _PGS.CurrentProfile.Status = "LOGIN";
            _PGS.SaveLoginInformation();
            NewScene();
            SignInAccount();

            StartGame();

            Assert.Equal("WaitScene", Application.loadedLevelName);
            Assert.Equal("Ana", _PGS.CurrentProfile.FirstName);
            Make("WaitScene", typeof(WaitScene));
            Run(0.1f);
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }
    }
}
