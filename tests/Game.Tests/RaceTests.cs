/*
 * Plays races in a track scene by moving karts over the start line and through waypoints with the
 * base class's helpers, then checks race state, saved progress, logged score submissions and what
 * the finish screen shows. Each test opens a track by league and race index, and most run the
 * countdown first, since karts stand still until it ends. Wait advances race time so finish
 * screens and knockout timers fire, while Run steps frames. League reads one league's race
 * information from the current progress, so checks after a race see what the race wrote.
 */
using System.Linq;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

namespace Game.Tests
{
    /// <summary>The race in a track scene.</summary>
    public class RaceTests : TrackSceneTest
    {
        /// <summary>
        /// Index 0 is league 1, and each entry's raceProperty is indexed by race.
        /// </summary>
        static TrackAndRaceInformation League(int league) { return _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[league]; }

        [Fact]
        public void LapRaceWonOnTrack1OpensTheLeaguesNextRaceWithAGoldTrophy()
        {
            StartGame();
            // A ten-minute best time is the baseline the score's best-lap bonus is measured
            // against.
            League(0).raceProperty[3].BestTime = "00:10:00";
            _PGS.PlayerProgress.SelectedLeague = 1;  // the saved league has moved on; league 1 is replayed
            OpenTrackScene(0, 3);
            Run(1);
            Assert.False(PlayerCalculations.IsReadyGo);
            Assert.Equal(0f, Player.GetComponent<Rigidbody>().velocity.magnitude);

            RunCountdown();
            Assert.True(PlayerCalculations.IsReadyGo);
            Assert.True(Player.GetComponent<CarControllerN>().CurrentSpeed > 0);
            // Every kart crosses the start line, and the rivals pass only waypoints 0 to 2 while
            // the player drives two full laps, so the player finishes first.
            foreach (GameObject kart in Karts()) CrossStartLine(kart);
            foreach (GameObject rival in Rivals) PassAll(rival, 0, 1, 2);
            DriveLap(Player);
            DriveLap(Player);
            Wait(9);

            Assert.Equal(1, PlayerCalculations.RacePos);
            // Winning race index 3 moves league 1's current race on to 4 and awards gold.
            Assert.Equal(4, League(0).CurrentRaceIndex);
            Assert.Equal(Trophy.Gold, League(0).raceProperty[3].trophy);
            // 500 for the place, whole seconds of race time, 10 a second the best lap beat 10 minutes by
            Assert.InRange(PlayerCalculations.Score, 6490, 6500);
            Assert.True(System.TimeSpan.Parse(League(0).raceProperty[3].BestTime) < System.TimeSpan.FromSeconds(1));
            // League 2's best time for the same race stays untouched, so the result went to the
            // league that was raced.
            Assert.Equal("00:00:00", League(1).raceProperty[3].BestTime);
            Assert.True(Logged("Race Play Time {\"LapRace\":\"<0 min\"}"));
            // Play time is charged to league 1 alone, here 0.2 to 0.25.
            Assert.InRange(_PGS.League1PlayTime, 0.2f, 0.25f);
            Assert.Equal(0f, _PGS.League2PlayTime);
            Assert.True(Logged("PlayGameServices.submitScore: YOUR_LEADERBOARD_ID_TIME_01"));
            Assert.True(Logged("PlayGameServices.submitScore: YOUR_LEADERBOARD_ID_SCORE_01 " + PlayerCalculations.Score));
            Assert.Equal("won", Music.clip.name);
            Assert.Equal("1st", GameObject.Find("uiTexPositionRaceFinish").GetComponent<Renderer>().material.mainTexture.name);
            Assert.Equal("gold", GameObject.Find("uiTexMedalRaceFinish").GetComponent<Renderer>().material.mainTexture.name);
            // The finish screen names the race just unlocked and slides in to x 0.
            Assert.Equal("You have unlocked\nSprint Race on\nFull Throttle", UnlockScreen.UnlockText.text);
            Assert.Equal(0f, Unlock.transform.position.x, 3);
            // Reloading preferences shows that the new race index was saved.
            _PGS.LoadPlayerPreferences();
            Assert.Equal(4, League(0).CurrentRaceIndex);
        }

        [Fact]
        public void KartsAreSetUpPerRaceType()
        {
            OpenTrackScene(0, 3);
            // The Track1 grid gives the player's start and the rivals' slots; race 3 fills all
            // five rival slots in order.
            PositionsAndRotations grid = TrackStartPositions.GetStartPositionAndRotation(Track.Track1);
            Assert.Equal(grid.PlayerPosition, Player.transform.position);
            Assert.Equal(new[] { "AI1", "AI2", "AI3", "AI4", "AI5" }, Rivals.Select(r => r.tag));
            Assert.Equal(grid.StartPositions, Rivals.Select(r => r.transform.position));
            // Only the last two rivals take the alternate path.
            Assert.Equal(new[] { false, false, false, true, true }, Rivals.Select(r => r.GetComponent<RacerCalculations>().IsAlternatePath));
            // The five rivals have distinct names, all taken from AINames.
            Assert.Equal(5, Rivals.Select(r => r.name).Distinct().Intersect(PlayerCalculations.AINames).Count());
            foreach (GameObject rival in Rivals)
            {
                // The colour is the text between the first and second underscore of the body
                // texture's name, and the rider texture must carry the same colour.
                string colour = rival.transform.Find("Kart_1_Body").GetComponent<Renderer>().material.mainTexture.name.Split('_')[1];
                Assert.Equal("Rider_" + colour, rival.transform.Find("Player/Player").GetComponent<Renderer>().material.mainTexture.name);
            }
            Run(0.1f);
            // After a frame the map's player dot follows the player's x.
            Assert.Equal(Player.transform.position.x, GameObject.Find("PlayerDot").transform.position.x);

            NewScene();
            // Race 0 of league 0 puts the player in grid slot 4 and only three rivals in slots 0,
            // 1 and 3.
            OpenTrackScene(0, 0);
            Assert.Equal(grid.StartPositions[4], Player.transform.position);
            Assert.Equal(new[] { 0, 1, 3 }.Select(i => grid.StartPositions[i]), Rivals.Select(r => r.transform.position));

            NewScene();
            // Race 2 runs on Track3 with one rival in slot 3 on the alternate path, and with snow
            // attached to the player.
            OpenTrackScene(0, 2);
            GameObject rivalOnTrack3 = Rivals.Single();
            Assert.Equal(TrackStartPositions.GetStartPositionAndRotation(Track.Track3).StartPositions[3], rivalOnTrack3.transform.position);
            Assert.True(rivalOnTrack3.GetComponent<RacerCalculations>().IsAlternatePath);
            Assert.NotNull(Player.transform.Find("SnowFallPrefab"));
        }

        [Fact]
        public void LapsCountOnlyAfterTheThreeCheckpointsInOrderAndPositionsFollowProgress()
        {
            OpenTrackScene(0, 3);
            RunCountdown();
            RacerCalculations player = Player.GetComponent<RacerCalculations>();
            GameObject rival = Rivals[0];
            CrossStartLine(Player);
            CrossStartLine(rival);
            // The rival passes waypoints 0 to 5 and the player only 0 to 3, so the player shows
            // 2nd; three more waypoints put the player first.
            PassAll(Player, 0, 1, 2, 3);
            PassAll(rival, 0, 1, 2, 3, 4, 5);
            Assert.Equal(2, PlayerCalculations.RacePos);
            Assert.Equal("2/", GameObject.Find("Position").GetComponent<exSpriteFont>().text);
            PassAll(Player, 4, 5, 6);
            Assert.Equal(1, PlayerCalculations.RacePos);

            // Waypoint 8 is left out, so that crossing does not raise the lap, while the crossing
            // after it does.
            PassAll(Player, 7, 9, 10, 11, 12, 13, 14, 15);
            CrossStartLine(Player);
            Assert.Equal(0, player.CurrentLap);
            CrossStartLine(Player);
            Assert.Equal(1, player.CurrentLap);
            // Passing 4, 8 and 12 alone is enough for the next crossing to count a lap.
            PassAll(Player, 4, 8, 12);
            // A real 200 ms sleep and a frame give the lap a measurable time, which the best-time
            // check of at least 0.1 s relies on.
            System.Threading.Thread.Sleep(200);
            Run(0.02f);
            CrossStartLine(Player);

            Assert.Equal(2, player.CurrentLap);
            Assert.Equal("2/", GameObject.Find("Lap").GetComponent<exSpriteFont>().text);
            Assert.Equal("2", GameObject.Find("LapTotal").GetComponent<exSpriteFont>().text);

            // backwards over the line and forward again: the lap comes back, and no lap is timed
            int score = PlayerCalculations.Score;
            Run(0.02f);
            CrossStartLine(Player);
            CrossStartLine(Player);
            Assert.Equal(2, player.CurrentLap);
            Assert.Equal(score, PlayerCalculations.Score);
            Assert.True(System.TimeSpan.Parse(League(0).raceProperty[3].BestTime) >= System.TimeSpan.FromSeconds(0.1));
        }

        [Fact]
        public void AnAirborneWrongWayOrStalledKartIsResetToItsLastWaypoint()
        {
            OpenTrackScene(0, 3);
            RunCountdown();
            CrossStartLine(Player);
            PassAll(Player, 0, 1, 2, 3);
            // Lifting the kart 10 units and ungrounding every wheel makes it airborne; 1.55 s
            // later it is put back on waypoint 3, the last one passed.
            Player.transform.position += new Vector3(0, 10, 0);
            foreach (WheelCollider wheel in Player.GetComponentsInChildren<WheelCollider>()) wheel.isGrounded = false;
            Run(1.55f);
            AssertAt(3);

            foreach (WheelCollider wheel in Player.GetComponentsInChildren<WheelCollider>()) wheel.isGrounded = true;
            // Passing 4, 5 and then 4 again is driving the wrong way; 1.55 s later the kart is
            // back on waypoint 4.
            PassAll(Player, 4, 5, 4);
            Run(1.55f);
            AssertAt(4);

            Run(0.3f);
            PassAll(Player, 5, 6);
            // Moved 30 units forward with zero velocity the kart is stalled, and about 3.1 s later
            // it is back on waypoint 6.
            Player.transform.position += new Vector3(0, 0, 30);
            Player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Press("SelectControls", "2");
            Run(3.1f);
            AssertAt(6);
        }

        void AssertAt(int waypoint)
        {
            // The kart must be within one unit of the waypoint and match its yaw to one decimal
            // place.
            Assert.InRange((Player.transform.position - Waypoints[waypoint].position).magnitude, 0, 1);
            Assert.Equal(Waypoints[waypoint].eulerAngles.y, Player.transform.eulerAngles.y, 1);
        }

        [Fact]
        public void AiKartsSteerTowardTheWaypointTwoAheadAndPaceToThePlayer()
        {
            OpenTrackScene(0, 3);
            RunCountdown();
            GameObject rival = Rivals[0];
            CarControllerN car = rival.GetComponent<CarControllerN>();
            float pace = rival.GetComponent<RacerCalculations>().OriginalSpeed;
            CrossStartLine(Player);
            CrossStartLine(rival);
            // After passing waypoint 4 the rival heads for waypoint 6, two ahead, within 10
            // degrees in the ground plane.
            Pass(rival, 4);
            Run(1);
            Vector3 toTarget = Waypoints[6].position - rival.transform.position;
            Assert.InRange(Vector3.Angle(rival.transform.forward, new Vector3(toTarget.x, 0, toTarget.z)), 0, 10);
            Assert.Equal("right", rival.transform.Find("Player").GetComponent<Animation>().playing);

            // With the rival at waypoint 0 and the player at 11, its top speed is set to (pace +
            // 20) × 0.95; a pace of 40, for example, gives 57.
            Pass(rival, 0);
            Pass(Player, 11);
            Run(0.2f);
            Assert.All(SampleMaxSpeed(car), speed => Assert.Equal((pace + 20) * 0.95f, speed, 3));
            // With the rival at 9 and the player back at 2, its top speed drops to half its pace,
            // 20 for a pace of 40.
            Pass(rival, 9);
            Pass(Player, 2);
            Run(0.2f);
            Assert.All(SampleMaxSpeed(car), speed => Assert.Equal(pace / 2, speed, 3));
        }

        /// <summary>The car's top speed over ten frames: the steering sets it every frame from the pacing (every 0.1 s).</summary>
        static float[] SampleMaxSpeed(CarControllerN car)
        {
            // Each sample steps one 0.02 s frame, so ten samples span 0.2 s and take in two pacing
            // updates.
            return Enumerable.Range(0, 10).Select(i => { EngineHost.Frame(0.02f); return car.MaxSpeed; }).ToArray();
        }

        [Fact]
        public void KnockoutTimerRemovesTheLastKartUntilOneRivalIsLeft()
        {
            // Twenty-two seconds are shown on the timer once the player passes waypoint 6.
            GameObject[] rivals = StartKnockout();
            Pass(Player, 6);
            Assert.Equal("22", GameObject.Find("KnockOutTimerText").GetComponent<TextMesh>().text);

            // Each 23 or 21 s wait lets the timer run out, and the next waypoint pass shows who is
            // knocked out, rival index 2 first.
            Wait(23);
            Pass(Player, 7);
            Assert.Equal(rivals[2].name + " has been knocked out", GameObject.Find("KnockOutText").GetComponent<exSpriteFont>().text);
            Wait(21);
            Pass(Player, 8);
            // Two racers, the player and one rival, are left and the race goes on; the third
            // expiry ends it.
            Assert.Equal(2, PlayerCalculations.PlayerCount);
            Assert.False(PlayerCalculations.IsRaceFinished);
            Wait(21);
            Pass(Player, 9);

            Assert.True(PlayerCalculations.IsRaceFinished);
            Wait(9);
            // A destroyed Unity object converts to false, so rival 0 has been removed.
            Assert.False(rivals[0]);
            // Race index 0 of league 1 is this knockout; winning it moves the league on to race 1
            // with gold.
            Assert.Equal(1, League(0).CurrentRaceIndex);
            Assert.Equal(Trophy.Gold, League(0).raceProperty[0].trophy);
        }

        [Fact]
        public void WinningALeaguesLastRaceFinishesItAndUnlocksItsKart()
        {
            // Race 5 is league 1's last; winning it finishes the league, selects league 2 (index
            // 1), and unlocks and selects Kart_2.
            OpenTrackScene(0, 5);
            WinByLaps();
            Assert.True(_PGS.PlayerProgress.IsLeague1Finished);
            Assert.Equal(1, _PGS.PlayerProgress.SelectedLeague);
            Assert.True(_PGS.PlayerProgress.IsKartUnlocked[1]);
            Assert.Equal(Kart.Kart_2, _PGS.PlayerProgress.CurrentKart);
            Assert.Equal(Trophy.Gold, League(0).raceProperty[5].trophy);
            Assert.True(Logged("PlayGameServices.submitScore: YOUR_LEADERBOARD_ID_SCORE_03"));
            Assert.Equal("You have unlocked\nRazor and a new\n League", UnlockScreen.UnlockText.text);

            NewScene();
            // Winning league 4's last race finishes that league and selects Kart_5.
            OpenTrackScene(3, 5);
            WinByLaps();
            Assert.True(_PGS.PlayerProgress.IsLeague4Finished);
            Assert.Equal(3, _PGS.PlayerProgress.SelectedLeague);
            Assert.Equal(Kart.Kart_5, _PGS.PlayerProgress.CurrentKart);
            Assert.Equal("You have become the\n World Champion", UnlockScreen.UnlockText.text);
        }

        [Fact]
        public void ThirdPlaceInARaceWonBeforeKeepsItsGoldTrophy()
        {
            OpenTrackScene(0, 3);
            // Gold is set before the race; two rivals finish ahead with two laps plus waypoints 0
            // and 1, leaving the player third, and the trophy stays gold.
            League(0).raceProperty[3].trophy = Trophy.Gold;
            RunCountdown();
            foreach (GameObject kart in Karts()) CrossStartLine(kart);
            foreach (GameObject rival in Rivals.Take(2))
            {
                DriveLap(rival);
                DriveLap(rival);
                PassAll(rival, 0, 1);
            }
            DriveLap(Player);
            DriveLap(Player);
            Wait(9);

            Assert.Equal(3, PlayerCalculations.RacePos);
            Assert.Equal(Trophy.Gold, League(0).raceProperty[3].trophy);
        }

        /// <summary>The player drives all the race's laps while the rivals stay on the grid.</summary>
        void WinByLaps()
        {
            RunCountdown();
            CrossStartLine(Player);
            // MaximumLaps is read from the race that is running, so the loop drives however many
            // laps it needs.
            for (int lap = 0; lap < PlayerCalculations.MaximumLaps; lap++) DriveLap(Player);
            Wait(9);
        }

        [Fact]
        public void EachControlPadTurnsTouchesInItsRectanglesAndTiltIntoMove()
        {
            OpenTrackScene(0, 3);
            RunCountdown();
            CarControllerN car = Player.GetComponent<CarControllerN>();
            // A tilt of 0.4 on x gives a steer angle of 10 on the tilt pads.
            Input.acceleration = new Vector3(0.4f, 0, 0);
            Input.mouseButtons.Add(0);

            // On the default pad a touch at y 700 accelerates and one at y 300 brakes, and braking
            // lights the back light.
            Touch(640, 700);
            Assert.Equal(new[] { 1f, 0f, 10f }, Inputs(car));
            Touch(640, 300);
            Assert.Equal(new[] { 0f, 1f, 10f }, Inputs(car));
            Assert.True(Player.transform.Find("BackLightPlane").GetComponent<Renderer>().material.GetColor("_TintColor").a > 0);

            // Pad 2 brakes on the left and accelerates on the right; after Lift nothing is
            // pressed, and the middle of the screen belongs to neither side.
            Press("SelectControls", "2");
            Touch(100, 300);
            Assert.Equal(new[] { 0f, 1f, 10f }, Inputs(car));
            Touch(1200, 300);
            Assert.Equal(new[] { 1f, 0f, 10f }, Inputs(car));
            Lift();
            Assert.Equal(new[] { 0f, 0f, 10f }, Inputs(car));
            Touch(640, 300);
            Assert.Equal(new[] { 0f, 0f, 10f }, Inputs(car));

            // Pad 3 swaps them: the left accelerates and the right brakes, and a cancelled touch
            // counts as released.
            Press("SelectControls", "3");
            Touch(100, 300);
            Assert.Equal(new[] { 1f, 0f, 10f }, Inputs(car));
            Touch(1000, 300);
            Assert.Equal(new[] { 0f, 1f, 10f }, Inputs(car));
            Touch(1000, 300, TouchPhase.Canceled);
            Assert.Equal(new[] { 0f, 0f, 10f }, Inputs(car));

            // Pad 4 accelerates on its own and steers by touch, −12.5 on the left and 12.5 on the
            // right with top speed 16; lifting keeps acceleration and centres the wheel, and a
            // touch low on the screen brakes.
            Press("SelectControls", "4");
            Touch(100, 360);
            Assert.Equal(new[] { 1f, 0f, -12.5f }, Inputs(car));
            Assert.Equal(16f, car.MaxSpeed);
            Touch(1200, 360);
            Assert.Equal(new[] { 1f, 0f, 12.5f }, Inputs(car));
            Lift();
            Assert.Equal(new[] { 1f, 0f, 0f }, Inputs(car));
            Touch(640, 100);
            Assert.Equal(new[] { 0f, 1f, 0f }, Inputs(car));
        }

        /// <summary>A finger held at the screen point (y from the bottom), for a few frames.</summary>
        static void Touch(float x, float y, TouchPhase phase = TouchPhase.Stationary)
        {
            // The list is replaced on each call, so only one finger is down at a time.
            Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = phase } };
            Run(0.1f);
        }

        /// <summary>The finger gone between two physics steps, so no step saw it end.</summary>
        static void Lift()
        {
            Input.touches = new Touch[0];
            Run(0.1f);
        }

        /// <summary>What the car was last given: accelerator, brake and steer angle.</summary>
        static float[] Inputs(CarControllerN car) { return new[] { car.AccelInput, car.BrakeInput, car.CurrentSteerAngle }; }
    }
}
