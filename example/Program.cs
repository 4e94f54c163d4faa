// The start: does Unity's part for the game's startup scene and no more. It builds the startup
// object with PGS and MultiPlayerFacebookLoginAndData, gives PGS its inspector values, runs frames
// until the game hands over to another level, then says which level that is and where the saved
// profile and progress files are.
using System;
using System.IO;
using IxlaVel.Gaming.Engine;
using UnityEngine;

public static class StartupScene
{
    /// <summary>The random ghost names file that ships beside the sources.</summary>
    public static string RandomNamesPath
    {
        get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RandomNames.txt"); }
    }

    /// <summary>
    /// Creates the startup object inactive, adds its scripts, sets PGS's inspector values and
    /// activates it, which wakes the scripts as loading the scene would.
    /// </summary>
    public static GameObject Build()
    {
        var startup = new GameObject("PGS");
        startup.SetActive(false);
        PGS pgs = startup.AddComponent<PGS>();
        startup.AddComponent<MultiPlayerFacebookLoginAndData>();
        pgs.RandomNamesFile = new TextAsset(File.ReadAllText(RandomNamesPath));
        pgs.IsEncryptDataFile = true;
        pgs.EncryptionKey = "startup-scene-key";
        startup.SetActive(true);
        return startup;
    }

    /// <summary>Runs frames until the loaded level changes, or for at most the given seconds.</summary>
    public static void RunUntilLevelChanges(float seconds)
    {
        string level = Application.loadedLevelName;
        for (float t = 0; t < seconds && Application.loadedLevelName == level; t += 1f / 60)
        {
            EngineHost.Frame(1f / 60);
        }
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "start-data");
        Debug.writeToConsole = false;
        Application.logMessageReceived += (message, stack, type) =>
        {
            if (message.StartsWith("FlurryAnalytics.logEvent: Game Launch") || type == LogType.Error)
            {
                Console.WriteLine(message);
            }
        };

        StartupScene.Build();
        StartupScene.RunUntilLevelChanges(10);

        if (Application.loadedLevelName == string.Empty)
        {
            Console.WriteLine("The game did not hand over to a level.");
            return 1;
        }
        Console.WriteLine("Handed over to: " + Application.loadedLevelName);
        Console.WriteLine("Profile file:   " + IxlaVel.Gaming.Engine.IO.File.DataPath() + "GarviZoDetail" + GameEngine.DefaultExtension);
        Console.WriteLine("Progress file:  " + IxlaVel.Gaming.Engine.IO.File.DataPath() + _PGS.CurrentProfile.ProgressFileName + GameEngine.DefaultExtension);
        return 0;
    }
}
