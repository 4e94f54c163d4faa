/*
 * Tests the help screen that MainMenu slides in at x 0 and back out to x 20. It switches between
 * the manual, credits and about tabs and passes the support, rate, share and site buttons on to
 * their plugin calls. The credits scroll by themselves and wrap back to the top. Finger drags
 * scroll the view only over the left-half ScrollCollider, and only while the panel is on screen.
 * Drag and Release drive the engine's input by hand, one frame at a time.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The help screen.</summary>
    public class HelpMenuTests : MenuScreenTest
    {
        HelpMenu help;

        float Scroll { get { return help.ScrollCamera.position.y; } }

        void OpenHelp()
        {
            OpenMainMenuScene();
            help = AddHelpMenu();
            Run(1);
            Press("MenuButtonsClick", "Help");
            Run(1);
        }

        /// <summary>A finger pressed at screen x, moved from y to y, and held there.</summary>
        static void Drag(float x, float fromY, float toY)
        {
            Input.mousePosition = new Vector3(x, fromY, 0);
            // The button is added to both the held set and the pressed-this-frame set for one
            // frame, then the pressed flag is cleared. This way the second frame sees only a held
            // finger that has moved.
            Input.mouseButtons.Add(0);
            Input.mouseButtonsDown.Add(0);
            EngineHost.Frame(0.02f);
            Input.mouseButtonsDown.Clear();
            Input.mousePosition = new Vector3(x, toY, 0);
            EngineHost.Frame(0.02f);
        }

        static void Release()
        {
            Input.mouseButtons.Clear();
            // The released flag is set for exactly one frame and then cleared, so the screen sees
            // only one release.
            Input.mouseButtonsUp.Add(0);
            EngineHost.Frame(0.02f);
            Input.mouseButtonsUp.Clear();
        }

        [Fact]
        public void TabsSwitchAndTheButtonsReachTheirPluginCalls()
        {
            OpenHelp();

            Assert.Equal(0f, help.transform.position.x, 3);
            Assert.Equal(0f, help.TopPanel.transform.localPosition.y, 3);
            Assert.Equal(0f, help.BottomPanel.transform.localPosition.y, 3);
            Assert.True(help.ManualObj.activeSelf && help.ScrollCamera.gameObject.activeSelf);

            Press("SelectHelpOption", "About");

            Assert.True(help.AboutObj.activeSelf && !help.ManualObj.activeSelf && !help.CreditObj.activeSelf);
            Assert.Equal(Color.white, Text("AboutText").color);
            Assert.NotEqual(Color.white, Text("ManualText").color);
            // The arrow moves under the selected tab's label, matching its world x.
            Assert.Equal(Text("AboutText").transform.position.x, help.ArrowPointer.position.x, 3);

            Press("SupportGame");
            Press("RateGame");
            Press("ShareGame");
            Press("GoToGarviZo");

            Assert.True(Logged("showEmailComposer: support@kartstudio.example"));
            Assert.True(Logged("Model:- " + SystemInfo.deviceModel));
            Assert.True(Logged("EtceteraAndroid.askForReviewNow: Go Karts Ultimate"));
            Assert.True(Logged("FacebookAndroid.showFacebookShareDialog"));
            Assert.True(Logged("FlurryAnalytics.logEvent: Social {\"Social Share\":\"From Help\"}"));
            Assert.True(Logged("Application.OpenURL: http://www.kartstudio.example"));

            Press("BackButtonHelp");
            Run(1);

            // Going back slides the panel to x 20 and turns off the scroll camera, so the help
            // view no longer draws over the main menu.
            Assert.Equal(20f, help.transform.position.x, 3);
            Assert.False(help.ScrollCamera.gameObject.activeSelf);
            Assert.True(MainMenuObject.activeSelf);
        }

        [Fact]
        public void CreditsScrollByThemselvesAndWrapToTheTop()
        {
            OpenHelp();
            Press("SelectHelpOption", "Credits");

            Assert.True(help.CreditObj.activeSelf);
            Run(1);
            // From one second to twelve the scroll falls by 22, which is 2 units a second. Half a
            // second later it has wrapped back to near the top.
            Assert.Equal(-2.45f, Scroll, 2);
            Run(11);
            Assert.Equal(-24.45f, Scroll, 2);
            Run(1.5f);
            Assert.True(Scroll > -1.5f);
        }

        [Fact]
        public void DragsScrollOnlyOverTheScrollColliderWithinThePanelsClamps()
        {
            OpenMainMenuScene();
            help = AddHelpMenu();
            Run(1);
            Drag(320, 0, 720);
            Release();
            // The panel is still at x 20, so the collider is off screen and the drag leaves the
            // scroll at its starting value.
            Assert.Equal(-0.45f, Scroll, 3);

            Press("MenuButtonsClick", "Help");
            Run(1);
            Drag(320, 0, 720);
            Release();
            Assert.Equal(-10.45f, Scroll, 3);
            // Screen x 960 is outside the left-half collider, so this drag has no effect.
            Drag(960, 0, 720);
            Release();
            Assert.Equal(-10.45f, Scroll, 3);
            Drag(320, 0, 720);
            Release();
            // A third drag that should reach -20.45 stops at -15.5, the lowest point for the
            // manual. Two drags back up then stop at the top value, -0.45.
            Assert.Equal(-15.5f, Scroll, 3);
            Drag(320, 720, 0);
            Release();
            Drag(320, 720, 0);
            Release();
            Assert.Equal(-0.45f, Scroll, 3);

            Press("SelectHelpOption", "Credits");
            Drag(320, 0, 720);
            Release();
            Drag(320, 0, 720);
            Release();
            Drag(320, 0, 720);
            // The credits go further down than the manual. The value is -24 while the finger is
            // held, and it keeps falling past -24 after the release.
            Assert.Equal(-24f, Scroll, 3);
            Release();
            Assert.True(Scroll < -24f);
        }
    }
}
