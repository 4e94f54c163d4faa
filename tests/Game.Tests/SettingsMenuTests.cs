/*
 * Checks the settings screen added to the main menu scene: switching tabs, choosing a control pad,
 * moving the music and sound knobs, saving all of it to preferences, and the two reset alerts on
 * the Data tab. Knob posts the message the on-screen knobs send, a table holding the event id as
 * an int, the value and the handle position. A small listener counts the ResetMyScores
 * notification, so the test can tell whether the score reset went out and how often.
 */
using System;
using System.Collections;
using System.Linq;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The settings screen.</summary>
    public class SettingsMenuTests : MenuScreenTest
    {
        static void Knob(KnobEventIDs id, object value, Vector3 handle = default(Vector3))
        {
            // The handle position is the zero vector unless given, as for the sound toggle.
            Post("UpdateValuesFromKnob", new Hashtable { { "EventID", (int)id }, { "Value", value }, { "Pos", handle } });
        }

        [Fact]
        public void TabsKnobsAndControlsAreSavedAndBackShowsTheMenuAndAnAd()
        {
            OpenMainMenuScene();
            SettingsMenu settings = AddSettingsMenu();
            _PGS.PlayerProgress.LastPlayedDate = DateTime.Now;   // played today: the menu ad, no 30 s hold
            Run(1);
            Press("MenuButtonsClick", "Settings");
            Run(1);

            Assert.Equal(0f, settings.transform.position.x, 3);
            Assert.Equal(0f, settings.TopPanel.transform.localPosition.y, 3);

            Press("SelectOption", "Controls");
            Press("SelectControls", "3");
            // Music volume is set to 0.2 with its handle at x −1.5; both are saved, the handle as
            // musichpos.
            Knob(KnobEventIDs.VolumeMusic, 0.2f, new Vector3(-1.5f, 0, 0));
            Knob(KnobEventIDs.ToggleSound, false);

            Assert.True(settings.ControlsPanel.activeSelf && !settings.AudioPanel.activeSelf && !settings.DataPanel.activeSelf);
            Assert.Equal(Color.white, Text("ControlsText").color);
            Assert.NotEqual(Color.white, Text("AudioText").color);
            Assert.Equal(Text("ControlsText").transform.position.x, settings.ArrowPointer.position.x, 3);
            // The selection marker sits 0.017 to the right of control 3.
            Assert.Equal(settings.Control3.position.x + 0.017f, settings.SelectedControl.position.x, 3);
            Assert.Equal(0.2f, Menu.GetComponent<AudioSource>().volume);
            // Reloading preferences shows the pad, volume, handle and sound choice were saved.
            _PGS.LoadPlayerPreferences();
            Assert.Equal(ControlPad.Tilt_Accel_BrakeFlipped, _PGS.PlayerProgress.SelectedControls);
            Assert.Equal(0.2f, _PGS.PlayerProgress.MusicVolume);
            Assert.Equal(-1.5f, _PGS.PlayerProgress.musichpos.x);
            Assert.False(_PGS.PlayerProgress.IsSFX);

            Press("BackButtonSettings");
            Run(1);

            Assert.Equal(20f, settings.transform.position.x, 3);
            Assert.True(MainMenuObject.activeSelf);
            // By the end two menu ads are logged, the one shown by Back included.
            Assert.Equal(2, CountLogged("AdsManager.ShowAds: MainMenu"));
        }

        class ScoresListener : MonoBehaviour
        {
            public int Resets;
            /// <summary>
            /// The listener registers in Awake, so it is listening once Make creates it, before any
            /// reset is pressed.
            /// </summary>
            void Awake() { NotificationCentre.Me.AddObserver(this, "ResetMyScores"); }
            void ResetMyScores() { Resets++; }
        }

        [Fact]
        public void ResetsAskFirstAndActOnlyOnTheirAlertButton()
        {
            OpenMainMenuScene();
            SettingsMenu settings = AddSettingsMenu();
            var listener = Make("Scores", typeof(ScoresListener)).GetComponent<ScoresListener>();
            Run(1);
            PlayerPreferance progress = _PGS.PlayerProgress;
            progress.MusicVolume = 0.1f;
            progress.SelectedControls = ControlPad.Steer_AutoAccel_Brake;
            // A score in league 4's last race tells the settings reset apart from the score reset.
            progress.raceManager.TrackAndRaceInfo[3].raceProperty[5].Scores.Add(900);

            Press("SelectOption", "Data");
            // Both resets are cancelled: their alerts are logged, but no value changes and no
            // notification goes out.
            Press("ResetSettings");
            PressAlertButton("Cancel");
            Press("ResetData");
            PressAlertButton("Cancel");

            Assert.True(settings.DataPanel.activeSelf && !settings.AudioPanel.activeSelf);
            Assert.True(Logged("Default Settings?!") && Logged("Reset Scores?"));
            Assert.Equal(0.1f, progress.MusicVolume);
            Assert.Single(progress.raceManager.TrackAndRaceInfo[3].raceProperty[5].Scores);
            Assert.Equal(0, listener.Resets);

            // Reset Settings restores volume 0.5 and the Tilt_AutoAccel_Brake pad but keeps the
            // scores.
            PressAlertButton("Reset Settings");
            _PGS.LoadPlayerPreferences();

            Assert.Equal(0.5f, _PGS.PlayerProgress.MusicVolume);
            Assert.Equal(ControlPad.Tilt_AutoAccel_Brake, _PGS.PlayerProgress.SelectedControls);
            Assert.Single(_PGS.PlayerProgress.raceManager.TrackAndRaceInfo[3].raceProperty[5].Scores);

            // Reset Scores empties every race's scores and sends ResetMyScores exactly once.
            PressAlertButton("Reset Scores");
            _PGS.LoadPlayerPreferences();

            Assert.All(_PGS.PlayerProgress.raceManager.TrackAndRaceInfo.SelectMany(t => t.raceProperty), race => Assert.Empty(race.Scores));
            Assert.Equal(1, listener.Resets);
        }
    }
}
