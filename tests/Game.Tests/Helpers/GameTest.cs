// The tests' host: before each test it clears the engine stand-in's scene, the plugin stand-ins,
// the game's static state and the data folder; it records the log and runs frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly List<string> Log = new List<string>();
        protected readonly string DataFolder;

        protected GameTest()
        {
            EngineHost.Reset();
            PluginHost.Reset();
            ResetStatics(typeof(PGS).Assembly);
            DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Application.persistentDataPath = DataFolder;
            Debug.writeToConsole = false;
            Application.logMessageReceived += Record;
            UseProxy(1);
        }

        /// <summary>
        /// Points the standard http_proxy setting at this machine's port (the game's requests name
        /// hosts of their own): no test reaches another host. Mono reads the variable at a
        /// process's first request, so it is set here and read again.
        /// </summary>
        protected static void UseProxy(int port)
        {
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
            WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
        }

        void Record(string message, string stack, LogType type) { lock (Log) Log.Add(message); }

        /// <summary>Clears the scene as a level change from outside would (its objects are disabled,
        /// then gone); the game's statics, the data folder and the log stay.</summary>
        protected void NewScene()
        {
            EngineHost.Reset();
            Application.persistentDataPath = DataFolder;
            Application.logMessageReceived += Record;
        }

        public void Dispose()
        {
            EngineHost.Reset();
            Directory.Delete(DataFolder, true);
        }

        /// <summary>Every static field of the game back to its declared value, as in a fresh process.</summary>
        static void ResetStatics(Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
                }
                if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
            }
        }

        protected bool Logged(string text) { lock (Log) return Log.Any(line => line.Contains(text)); }

        protected int CountLogged(string text) { lock (Log) return Log.Count(line => line.Contains(text)); }

        /// <summary>Runs frames of 1/50 s until the seconds have passed.</summary>
        protected static void Run(float seconds) { EngineHost.Run(seconds); }

        /// <summary>
        /// An object built as a scene holds it: created inactive, its components added and set up,
        /// then activated, which wakes them.
        /// </summary>
        protected static GameObject Build(string name, Action<GameObject> setUp = null, Transform parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            if (setUp != null) setUp(go);
            go.SetActive(true);
            return go;
        }

        /// <summary>A plain scene object with the given components.</summary>
        protected static GameObject Make(string name, params Type[] components)
        {
            return Build(name, go => { foreach (Type c in components) go.AddComponent(c); });
        }

        /// <summary>Posts what a button with this notification name and data sends.</summary>
        protected static void Press(string notification, string data = null)
        {
            var args = new IxlaVel.Gaming.Engine.ButtonEventArgs { Data = data };
            NotificationCentre.Me.PostNotification(new IxlaVel.Gaming.Engine.Notification(null, notification, args));
        }

        /// <summary>Starts the game as its startup scene does, and runs until it hands over.</summary>
        protected static void StartGame()
        {
            StartupScene.Build();
            StartupScene.RunUntilLevelChanges(5);
        }
    }
}
