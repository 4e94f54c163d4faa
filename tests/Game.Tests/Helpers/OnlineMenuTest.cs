// The online jobs' host: each test starts the game's server stand-in on a free loopback port and
// points the standard http_proxy setting at it, so every request the game makes (WWW, WebClient)
// reaches 127.0.0.1 and no other host. It also builds the MainMenu scene's multiplayer menus.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using GameServer;
using IxlaVel.Gaming.Engine;
using Prime31;
using UnityEngine;

namespace Game.Tests
{
    public abstract class OnlineMenuTest : MenuSceneTest, IDisposable
    {
        protected readonly GhostServer Server;
        protected MultiPlayerMenuNew MultiPlayer;
        protected GameObject MultiPlayerWindow;
        protected readonly Dictionary<string, Renderer> Renderers = new Dictionary<string, Renderer>();
        protected readonly Dictionary<string, TextMesh> Texts = new Dictionary<string, TextMesh>();

        protected OnlineMenuTest()
        {
            Server = new GhostServer(0, Path.Combine(DataFolder, "server"));
            // Mono reads http_proxy once, at a process's first request; the test host started
            // before this port was known, so the variable is set here and read again.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.Port);
            WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
        }

        /// <summary>Stops the server; the proxy setting stays on its closed loopback port.</summary>
        void IDisposable.Dispose()
        {
            Server.Stop();
            Dispose();
        }

        /// <summary>Runs 1/50 s frames, letting real time pass for the network, until done or the time is up.</summary>
        protected static void RunUntil(Func<bool> done, double seconds = 20)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < seconds)
            {
                EngineHost.Frame(0.02f);
                Thread.Sleep(2);
            }
        }

        /// <summary>A recorded run on the server, saved by the game's own serializer as an upload would.</summary>
        protected void AddGhost(string file, string player, Track track, Kart kart)
        {
            var ghost = new GhostData { PlayerName = player, track = track, kart = kart };
            ghost.Positions.Add(new Vector3(1, 0, 2));
            ghost.Rotations.Add(Quaternion.identity);
            ghost.Speed.Add(10);
            File.WriteAllText(Path.Combine(Server.Folder, file + ".xml"), GameEngine.Serialize(typeof(GhostData), ghost, SerializationType.XML));
        }

        /// <summary>An account signed in on the phone, whose login the game then asks for.</summary>
        protected static void SignInAccount()
        {
            FacebookAndroid.signInAccount("1001", "Ana Lima", "Ana", "Lima", "ana@mail.example", "https://graph.example/1001/picture.jpg");
        }

        Renderer Rend(string name)
        {
            return Renderers[name] = Make(name, typeof(Renderer)).GetComponent<Renderer>();
        }

        TextMesh Text(string name)
        {
            return Texts[name] = Make(name, typeof(TextMesh)).GetComponent<TextMesh>();
        }

        static List<Texture2D> Textures(int count)
        {
            return Enumerable.Range(0, count).Select(i => new Texture2D(1, 1) { name = "tex" + i }).ToList();
        }

        /// <summary>
        /// The MainMenu scene with the multiplayer menu on its "MultiPlayerMenu" panel; progress is
        /// set up, once the game has started, before the menu wakes.
        /// </summary>
        protected void OpenMultiPlayerScene(Action<PlayerPreferance> setProgress = null)
        {
            OpenMainMenuScene();
            if (setProgress != null) setProgress(_PGS.PlayerProgress);
            GameObject panel = GameObject.Find("MultiPlayerMenu");
            panel.SetActive(false);
            foreach (string name in new[] { "MultiPlayer1Text", "MultiPlayer2Text", "MultiPlayer3Text", "TextInfo", "League1TextButtonM", "League2TextButtonM", "League3TextButtonM", "League4TextButtonM" })
            {
                Text(name);
            }
            MultiPlayerWindow = Make("MultiPlayerWindow");
            MultiPlayer = panel.AddComponent<MultiPlayerMenuNew>();
            MultiPlayer.SelectedKartRend = Rend("SelectedKart");
            MultiPlayer.SelectedTrackRend = Rend("SelectedTrack");
            MultiPlayer.ArrowLeftTrack = Rend("ArrowLeftTrack");
            MultiPlayer.ArrowRightTrack = Rend("ArrowRightTrack");
            MultiPlayer.ArrowLeftKart = Rend("ArrowLeftKart");
            MultiPlayer.ArrowRightKart = Rend("ArrowRightKart");
            MultiPlayer.ArrowLeague = Rend("ArrowLeague");
            MultiPlayer.TrackPointer1 = Rend("TrackPointer1");
            MultiPlayer.TrackPointer2 = Rend("TrackPointer2");
            MultiPlayer.TrackPointer3 = Rend("TrackPointer3");
            MultiPlayer.KartText = Text("KartText");
            MultiPlayer.TrackText = Text("TrackText");
            MultiPlayer.LockedObjectTrack = Make("LockedTrack");
            MultiPlayer.LockedObjectKart = Make("LockedKart");
            MultiPlayer.KartTextures = Textures(5);
            MultiPlayer.MultiPlayerKartTextures = Textures(5);
            MultiPlayer.TrackTextures = Textures(12);
            MultiPlayer.TopPanel = Make("TopPanel");
            MultiPlayer.BottomPanel = Make("BottomPanel");
            MultiPlayer.MultiPlayerWindow = MultiPlayerWindow;
            MultiPlayer.MultiPlayerKarts = new List<Renderer> { Rend("Racer1"), Rend("Racer2"), Rend("Racer3") };
            MultiPlayer.MultiPlayerKartsHover = new List<Renderer> { Rend("Hover1"), Rend("Hover2"), Rend("Hover3") };
            MultiPlayer.MultiPlayerPaths = new List<Renderer> { Rend("Path1"), Rend("Path2") };
            MultiPlayer.Blanktex = new Texture2D(1, 1);
            panel.SetActive(true);
            Run(1);
        }

        /// <summary>The MainMenu scene with the older multiplayer menu (five tracks) on its panel.</summary>
        protected MultiPlayerMenu OpenOlderMultiPlayerScene()
        {
            OpenMainMenuScene();
            GameObject panel = GameObject.Find("MultiPlayerMenu");
            panel.SetActive(false);
            var menu = panel.AddComponent<MultiPlayerMenu>();
            menu.SelectedKartRend = Rend("SelectedKart");
            menu.SelectedTrackRend = Rend("SelectedTrack");
            menu.ArrowLeftTrack = Rend("ArrowLeftTrack");
            menu.ArrowRightTrack = Rend("ArrowRightTrack");
            menu.ArrowLeftKart = Rend("ArrowLeftKart");
            menu.ArrowRightKart = Rend("ArrowRightKart");
            menu.TrackPointer1 = Rend("TrackPointer1");
            menu.TrackPointer2 = Rend("TrackPointer2");
            menu.TrackPointer3 = Rend("TrackPointer3");
            menu.TrackPointer4 = Rend("TrackPointer4");
            menu.TrackPointer5 = Rend("TrackPointer5");
            menu.KartText = Text("KartText");
            menu.TrackText = Text("TrackText");
            menu.LockedObjectTrack = Make("LockedTrack");
            menu.LockedObjectKart = Make("LockedKart");
            menu.KartTextures = Textures(5);
            menu.TrackTextures = Textures(5);
            menu.TopPanel = Make("TopPanel");
            menu.BottomPanel = Make("BottomPanel");
            panel.SetActive(true);
            Run(1);
            return menu;
        }
    }
}
