// The online jobs' host: each test starts the game's server stand-in on a free loopback port and
// points the standard http_proxy setting at it, so every request the game makes (WWW, WebClient)
// reaches 127.0.0.1 and no other host. It also builds the MainMenu scene's multiplayer menus.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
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
            UseProxy(Server.Port);
        }

        /// <summary>Stops the server.</summary>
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

        /// <summary>
        /// Adds the menu to the "MultiPlayerMenu" panel, gives each of its inspector fields a scene
        /// object of its own named after the field (texture lists: twelve, renderer lists: three),
        /// then wakes it as the scene would.
        /// </summary>
        T AddMenu<T>() where T : MonoBehaviour
        {
            GameObject panel = GameObject.Find("MultiPlayerMenu");
            panel.SetActive(false);
            T menu = panel.AddComponent<T>();
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                Type type = field.FieldType;
                if (type == typeof(Renderer)) field.SetValue(menu, Rend(field.Name));
                if (type == typeof(TextMesh)) field.SetValue(menu, Text(field.Name));
                if (type == typeof(GameObject)) field.SetValue(menu, Make(field.Name));
                if (type == typeof(Texture2D)) field.SetValue(menu, new Texture2D(1, 1));
                if (type == typeof(List<Texture2D>)) field.SetValue(menu, Enumerable.Range(0, 12).Select(i => new Texture2D(1, 1)).ToList());
                if (type == typeof(List<Renderer>)) field.SetValue(menu, Enumerable.Range(1, 3).Select(i => Rend(field.Name + i)).ToList());
            }
            panel.SetActive(true);
            Run(1);
            return menu;
        }

        /// <summary>
        /// The MainMenu scene with the multiplayer menu on its panel; progress is set up, once the
        /// game has started, before the menu wakes.
        /// </summary>
        protected void OpenMultiPlayerScene(Action<PlayerPreferance> setProgress = null)
        {
            OpenMainMenuScene();
            if (setProgress != null) setProgress(_PGS.PlayerProgress);
            foreach (string name in new[] { "MultiPlayer1Text", "MultiPlayer2Text", "MultiPlayer3Text", "TextInfo", "League1TextButtonM", "League2TextButtonM", "League3TextButtonM", "League4TextButtonM" })
            {
                Text(name);
            }
            MultiPlayer = AddMenu<MultiPlayerMenuNew>();
            MultiPlayerWindow = MultiPlayer.MultiPlayerWindow;
        }

        /// <summary>The MainMenu scene with the older multiplayer menu (five tracks) on its panel.</summary>
        protected void OpenOlderMultiPlayerScene()
        {
            OpenMainMenuScene();
            AddMenu<MultiPlayerMenu>();
        }
    }
}
