/*
 * Checks the pause menu inside a track scene: pausing and resuming time, music and the race UI;
 * changing and saving the control pad from the pause menu; and leaving through Restart or Main
 * Menu, both of which go through WaitScene. Each test opens a track by league and race index and
 * runs the countdown before pressing pause.
 */
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The pause menu.</summary>
    public class PauseMenuTests : TrackSceneTest
    {
        [Fact]
        public void PauseStopsTimeAndResumeRestoresIt()
        {
            OpenTrackScene(0, 3);
            RunCountdown();
            Press("PauseGame");
            Run(0.2f);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(PlayerCalculations.IsPaused);
            Assert.False(MainGameUI.activeSelf);
            Assert.False(MapCamera.activeSelf);
            Assert.False(Music.isPlaying);
            // The position is taken while paused; the kart must not move over a further second at
            // timeScale 0, and must move again once resumed.
            Vector3 stopped = Player.transform.position;
            Run(1);
            Assert.Equal(0f, PauseMenu.transform.position.x, 3);
            Assert.Equal(stopped, Player.transform.position);

            Press("ResumeGame");
            Run(1);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(MainGameUI.activeSelf);
            Assert.True(MapCamera.activeSelf);
            Assert.True(Music.isPlaying);
            Assert.Equal(20f, PauseMenu.transform.position.x, 3);
            Assert.NotEqual(stopped, Player.transform.position);

            // The application pause message alone also stops time, without the pause button.
            Race.SendMessage("OnApplicationPause", true);
            Run(0.2f);
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void AControlChangeIsSavedAndReLaysThePads()
        {
            OpenTrackScene(0, 3);
            RunCountdown();
            Press("PauseGame");
            Press("SwitchControls");
            Assert.True(ControlsMenu.activeSelf);
            Assert.False(PauseMenu.activeSelf);

            // Control 3 puts the selection marker at x 2.017 and lays out acceleration on the left
            // and the brake on the right.
            Press("SelectControls", "3");
            Assert.Equal(2.017f, SelectedControl.position.x, 3);
            Assert.NotNull(GameObject.Find("LeftAccel"));
            Assert.NotNull(GameObject.Find("RightBrake"));
            Assert.Null(GameObject.Find("LeftBrake"));
            Press("BackButtonControls");
            Assert.True(PauseMenu.activeSelf);
            Assert.False(ControlsMenu.activeSelf);

            // Reloading preferences shows the choice was saved, not only held in memory.
            _PGS.LoadPlayerPreferences();
            Assert.Equal(ControlPad.Tilt_Accel_BrakeFlipped, _PGS.PlayerProgress.SelectedControls);
        }

        [Fact]
        public void RestartRunsTheTrackAgainThroughWaitSceneAndMainMenuGoesThroughItToo()
        {
            // Race index 2 of league 0 is the track whose scene is 03_Poland.
            OpenTrackScene(0, 2);
            WinSprint();
            Press("RestartGame");
            Assert.Equal("WaitScene", Application.loadedLevelName);
            NewScene();
            Make("WaitScene", typeof(WaitScene));
            Run(0.1f);
            Assert.Equal("03_Poland", Application.loadedLevelName);

            NewScene();
            BuildTrackScene();
            WinSprint();
            // Two score submits, one for each won sprint, show that the restarted race also
            // finished and was reported.
            Assert.Equal(2, CountLogged("PlayGameServices.submitScore: YOUR_LEADERBOARD_ID_SCORE_03"));
            Assert.True(Logged("Race Play Time {\"Sprint\":"));

            Press("PauseGame");
            Run(0.2f);
            Press("GoToMainMenu");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("WaitScene", Application.loadedLevelName);
            // NextScene is cleared so the BackToMenu press is seen setting it to MainMenu itself.
            KGS.NextScene = string.Empty;
            Press("BackToMenu");
            Assert.Equal("MainMenu", KGS.NextScene);
            NewScene();
            Make("WaitScene", typeof(WaitScene));
            Run(0.1f);
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        /// <summary>
        /// Wins a sprint by one lap from the start line with the rivals left behind, then waits
        /// nine seconds of race time for the finish to run.
        /// </summary>
        void WinSprint()
        {
            RunCountdown();
            CrossStartLine(Player);
            DriveLap(Player);
            Wait(9);
        }
    }
}
