// A track scene, built as Unity's scene holds it: the two waypoint paths and the start line, the
// race UI the scripts find by name, the pause, controls, finish, unlock and game-over screens, the
// music, the race-start countdown and PlayerCalculations, with the kart prefabs registered as the
// resources the race loads. There is no physics engine: a test moves a kart and sends
// OnTriggerEnter as the engine would when the kart touches a waypoint or the start line.
using System;
using System.Collections.Generic;
using System.Linq;
using IxlaVel.Gaming.Engine;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

namespace Game.Tests
{
    public abstract class TrackSceneTest : GameTest
    {
        /// <summary>Waypoints on each path: the checkpoints are waypoints 4, 8 and 12.</summary>
        protected const int WaypointCount = 16;
        protected static readonly Vector3 TrackCentre = new Vector3(50, 3.4f, 60);
        protected const float TrackRadius = 60;

        protected PlayerCalculations Race;
        protected GameObject Player, PauseMenu, ControlsMenu, MainGameUI, MapCamera, GameOverScreen, FinishScreen, Unlock;
        protected Transform SelectedControl;
        protected List<Transform> Waypoints = new List<Transform>();
        protected Collider StartLine;
        protected AudioSource Music;
        protected UnlockNotification UnlockScreen;

        /// <summary>Every kart in the race but the player's, in start order.</summary>
        protected List<GameObject> Rivals
        {
            get { return Karts().Where(k => k.tag != "Player").ToList(); }
        }

        /// <summary>
        /// Starts the game (once), sets the career race that the race menu would start (league and
        /// race index, its track and race type, the league open up to it; the saved league stays
        /// as the game holds it), loads its level as WaitScene does and builds the track scene.
        /// </summary>
        protected void OpenTrackScene(int league, int race)
        {
            if (_PGS.PlayerProgress == null) StartGame();
            RaceProperty property = _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[league].raceProperty[race];
            _PGS.PlayerProgress.raceManager.TrackAndRaceInfo[league].CurrentRaceIndex = race;
            KGS.SelectedLeague = league;
            KGS.CurrentRacePointer = race;
            _PGS.PlayerProgress.CurrentTrack = property.track;
            _PGS.PlayerProgress.CurrentRace = property.race;
            BuildTrackScene();
        }

        /// <summary>Builds the scene of the current track and race type, as loading the level would.</summary>
        protected void BuildTrackScene()
        {
            Application.LoadLevel(KGS.GetTrackName(_PGS.PlayerProgress.CurrentTrack));
            Waypoints.Clear();
            SetStartupTextures();
            foreach (string kart in Enum.GetNames(typeof(Kart))) EngineHost.Register("Prefabs/Karts/" + kart, KartPrefab(kart));
            var snow = new GameObject("SnowFallPrefab");
            snow.SetActive(false);
            EngineHost.Register("Prefabs/SnowFallPrefab", snow);

            BuildPath("BestPath_1", "", 0);
            BuildPath("BestPath_2", " 1", 4);
            StartLine = Build("StartCollider", go =>
            {
                go.transform.position = TrackCentre + new Vector3(0, 0, -TrackRadius);
                go.transform.localScale = new Vector3(1, 4, 12);
                go.AddComponent<Collider>().isTrigger = true;
            }).GetComponent<Collider>();

            foreach (string text in new[] { "KnockOutText", "Position", "PositionTotal", "Lap", "LapTotal" }) Make(text, typeof(exSpriteFont));
            foreach (string text in new[] { "KnockOutTimerText", "SpeedText", "FinalLapText" }) Make(text, typeof(TextMesh), typeof(Renderer));
            foreach (string pad in new[] { "LeftArrow", "RightArrow", "LeftAccel", "RightAccel", "LeftBrake", "RightBrake" }) Make(pad, typeof(Renderer));
            foreach (string name in new[] { "Pivot", "uiTexFinalBorder1", "uiTexFinalBorder2", "UTurnIndicator", "MapObject" }) Make(name);
            Make("PlayerDot", typeof(MapScript));
            Make("AIDot", typeof(MapScript));
            MainGameUI = Make("MainGameUI");
            MapCamera = Make("MapCamera", typeof(Camera));
            PauseMenu = Build("PauseMenu", go => go.transform.position = new Vector3(20, 0, 0));
            ControlsMenu = Make("ControlsMenu");
            SelectedControl = Make("SelectedControl").transform;
            GameOverScreen = Build("GameOverScreen", go =>
            {
                GameOver gameOver = go.AddComponent<GameOver>();
                gameOver.NextRaceObject = Build("NextRace", null, go.transform);
                go.transform.position = new Vector3(20, 0, 0);
            });
            BuildFinishScreen();
            BuildUnlockScreen();
            Build("GamePlayMusic", go =>
            {
                GamePlayMusicScript music = go.AddComponent<GamePlayMusicScript>();
                music.SFXSounds = Clips("pause", "click");
                music.BGSounds = Clips("race", "unused", "lost", "won");
                music.SFXSource = go.AddComponent<AudioSource>();
                Music = music.BGSource = go.AddComponent<AudioSource>();
            });
            Make("RaceStartCountdown", typeof(RaceStartCountdown));
            Race = Build("PlayerCalculationObj", go =>
            {
                PlayerCalculations race = go.AddComponent<PlayerCalculations>();
                race.MenuUIObj = MainGameUI;
                race.PauseMenuObj = PauseMenu;
                race.ControlsMenuObj = ControlsMenu;
                race.SelectedControl = SelectedControl;
                race.Control1 = Make("Control1").transform;
                race.Control2 = Build("Control2", c => c.transform.position = new Vector3(1, 0, 0)).transform;
                race.Control3 = Build("Control3", c => c.transform.position = new Vector3(2, 0, 0)).transform;
                race.Control4 = Build("Control4", c => c.transform.position = new Vector3(3, 0, 0)).transform;
            }).GetComponent<PlayerCalculations>();
            Player = GameObject.FindWithTag("Player");
        }

        /// <summary>Runs the 3 s countdown, after which the karts may go.</summary>
        protected static void RunCountdown() { Run(3.1f); }

        /// <summary>Runs frames of 0.1 s, for long stretches where no frame-exact timing matters.</summary>
        protected static void Wait(float seconds) { EngineHost.Run(seconds, 0.1f); }

        /// <summary>
        /// League 1's first race, a knockout on Track1, started: every kart over the start line, the
        /// three rivals on waypoints 5, 4 and 3, each ranked by the next position report.
        /// </summary>
        protected GameObject[] StartKnockout()
        {
            OpenTrackScene(0, 0);
            RunCountdown();
            GameObject[] rivals = Rivals.ToArray();
            foreach (GameObject kart in Karts()) CrossStartLine(kart);
            for (int i = 0; i < 3; i++) Pass(rivals[i], 5 - i);
            return rivals;
        }

        /// <summary>The kart touches the waypoint (moved onto it, as if it drove there).</summary>
        protected void Pass(GameObject kart, int waypoint)
        {
            kart.transform.position = Waypoints[waypoint].position;
            kart.SendMessage("OnTriggerEnter", Waypoints[waypoint].GetComponent<Collider>());
        }

        protected void PassAll(GameObject kart, params int[] waypoints)
        {
            foreach (int waypoint in waypoints) Pass(kart, waypoint);
        }

        protected void CrossStartLine(GameObject kart)
        {
            kart.transform.position = StartLine.transform.position;
            kart.SendMessage("OnTriggerEnter", StartLine);
        }

        /// <summary>One whole lap: every waypoint in order, then the start line.</summary>
        protected void DriveLap(GameObject kart)
        {
            PassAll(kart, Enumerable.Range(0, WaypointCount).ToArray());
            CrossStartLine(kart);
        }

        protected static List<GameObject> Karts()
        {
            return new[] { "Player", "AI1", "AI2", "AI3", "AI4", "AI5", "Ghost" }.SelectMany(GameObject.FindGameObjectsWithTag).Where(go => go.GetComponent<RacerCalculations>() != null).ToList();
        }

        /// <summary>A waypoint circle, counter-clockwise from the start line; waypoints 2 and 10 turn left, 6 right.</summary>
        void BuildPath(string name, string suffix, float inset)
        {
            GameObject path = Build(name);
            for (int i = 0; i < WaypointCount; i++)
            {
                float angle = (i + 0.5f) * 360f / WaypointCount;
                Transform waypoint = Build(i.ToString("00") + suffix, go =>
                {
                    go.tag = i == 2 || i == 10 ? "Left" : i == 6 ? "Right" : "WayPoint";
                    go.transform.position = TrackCentre + Quaternion.Euler(0, -angle, 0) * new Vector3(0, 0, inset - TrackRadius);
                    go.transform.eulerAngles = new Vector3(0, 90 - angle, 0);
                    go.transform.localScale = new Vector3(8, 4, 8);
                    go.AddComponent<Collider>().isTrigger = true;
                }, path.transform).transform;
                if (suffix == "") Waypoints.Add(waypoint);
            }
        }

        void BuildFinishScreen()
        {
            FinishScreen = Build("RaceFinishScreen", go =>
            {
                RaceFinishScreen screen = go.AddComponent<RaceFinishScreen>();
                Build("RaceFinishBg", bg => bg.AddComponent<Renderer>(), go.transform);
                Build("uiTexPositionRaceFinish", icon => icon.AddComponent<Renderer>(), go.transform);
                GameObject medal = Build("MedalParent", null, go.transform);
                Build("uiTexMedalRaceFinish", icon => icon.AddComponent<Renderer>(), medal.transform);
                GameObject texts = Build("RaceFinishTexts", null, go.transform);
                screen.TimeText = Build("TimeText", TextWithRenderer, texts.transform).GetComponent<TextMesh>();
                screen.ScoreText = Build("ScoreText", TextWithRenderer, texts.transform).GetComponent<TextMesh>();
                screen.PositionsIcons = Textures("1st", "2nd", "3rd", "4th", "5th", "6th");
                screen.MedalIcons = Textures("gold", "silver", "bronze");
            });
        }

        void BuildUnlockScreen()
        {
            Unlock = Build("UnlockNotification", go =>
            {
                go.transform.position = new Vector3(20, 0, 0);
                UnlockScreen = go.AddComponent<UnlockNotification>();
                UnlockScreen.TrackObj = Build("Track", t => t.AddComponent<Renderer>(), go.transform);
                UnlockScreen.KartObj = Build("Kart", k => k.AddComponent<Renderer>(), go.transform);
                UnlockScreen.KartTextures = Textures("Kart1", "Kart2", "Kart3", "Kart4");
                UnlockScreen.TrackTextures = Textures(Enumerable.Range(1, 12).Select(i => "Track" + i).ToArray());
                UnlockScreen.UnlockText = Build("UnlockText", TextWithRenderer, go.transform).GetComponent<TextMesh>();
                UnlockScreen.LeagueText = Build("LeagueText", TextWithRenderer, go.transform).GetComponent<TextMesh>();
                UnlockScreen.LeagueObjects = Enumerable.Range(1, 4).Select(i => Build("League" + i, null, go.transform)).ToList();
            });
        }

        /// <summary>The startup scene's PGS holds these in its inspector: five kart colours a model, five riders.</summary>
        static void SetStartupTextures()
        {
            Func<string, Texture[]> colours = model => new[] { "Blue", "Cyan", "Green", "Orange", "Red" }.Select(c => (Texture)Texture(model + "_" + c)).ToArray();
            _PGS.Kart1TexturesStatic = colours("Kart1");
            _PGS.Kart2TexturesStatic = colours("Kart2");
            _PGS.Kart3TexturesStatic = colours("Kart3");
            _PGS.Kart4TexturesStatic = colours("Kart4");
            _PGS.Kart5TexturesStatic = colours("Kart5");
            _PGS.PlayerTexturesStatic = colours("Rider");
        }

        /// <summary>A kart as its prefab holds it: car, control, race script, lights, blur planes,
        /// wheel hubs, the rider with its animation, the body collider and the model's renderers.</summary>
        static GameObject KartPrefab(string kart)
        {
            string model = kart == "Kart_5" ? "ArialAtom" : kart;
            var prefab = new GameObject(kart) { tag = "Player" };
            prefab.SetActive(false);
            prefab.AddComponent<Rigidbody>();
            prefab.AddComponent<CarControllerN>().MaxSpeed = 20;
            prefab.AddComponent<CarUserControl>().animations = new Animations
            {
                left = new AnimationClip { name = "left" },
                right = new AnimationClip { name = "right" },
                Still = new AnimationClip { name = "still" }
            };
            prefab.AddComponent<RacerCalculations>();
            Part(prefab, "BackLightPlane", typeof(Renderer));
            foreach (string blur in new[] { "BlurBL", "BlurBR", "BlurFL", "BlurFR" }) Part(prefab, blur, typeof(Renderer));
            foreach (string hub in new[] { "Back Left", "Back Right", "Front Left", "Front Right" })
            {
                GameObject wheel = Part(prefab, "Wheel Hub " + hub, typeof(Wheel), typeof(WheelCollider));
                wheel.transform.localPosition = new Vector3(hub.EndsWith("Left") ? -0.7f : 0.7f, 0, hub.StartsWith("Back") ? -0.9f : 0.9f);
                wheel.transform.localScale = Vector3.one * 0.3f;
                wheel.GetComponent<Wheel>().wheelModel = Part(wheel, "Model").transform;
            }
            Part(prefab, "Player", typeof(Animation));
            Part(prefab, "Player/Player", typeof(Renderer));
            Part(prefab, "Player/Main_Ctr/Root_Ctr/Root_bone/Spine_1_Bone/Spine_2_Bone/Chest_Bone/Head_bone/Helmet", typeof(Renderer));
            Part(prefab, "Collider", typeof(Collider)).transform.localScale = new Vector3(1.4f, 1, 2);
            string[] parts = model == "ArialAtom" ? new[] { "Body", "LFWheel", "Sterring", "RRWheel", "RFWheel", "LRWheel" } : new[] { "Body", "BLWheel", "Stearing", "FRWheel", "FLWheel", "BRWheel" };
            foreach (string part in parts) Part(prefab, model + "_" + part, typeof(Renderer));
            return prefab;
        }

        /// <summary>The child at the path under the parent, made where missing, with the components added.</summary>
        static GameObject Part(GameObject parent, string path, params Type[] components)
        {
            Transform current = parent.transform;
            string[] names = path.Split('/');
            for (int i = 0; i < names.Length; i++)
            {
                Transform next = i < names.Length - 1 ? current.Find(names[i]) : null;
                if (next == null) (next = new GameObject(names[i]).transform).SetParent(current, false);
                current = next;
            }
            foreach (Type type in components) current.gameObject.AddComponent(type);
            return current.gameObject;
        }

        static void TextWithRenderer(GameObject go)
        {
            go.AddComponent<TextMesh>();
            go.AddComponent<Renderer>();
        }

        static Texture2D Texture(string name) { return new Texture2D(4, 4) { name = name }; }

        static List<Texture2D> Textures(params string[] names) { return names.Select(Texture).ToList(); }

        static List<AudioClip> Clips(params string[] names) { return names.Select(n => new AudioClip { name = n }).ToList(); }
    }
}
