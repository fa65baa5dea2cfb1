// The host's part: starts a scene as Unity would and feeds it the player's typed commands.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        string dir = Environment.GetEnvironmentVariable("DOMINO_SAVE_DIR");
        if (string.IsNullOrEmpty(dir))
            dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DominoPuzzle");
        Directory.CreateDirectory(dir);
        EngineHost.PersistentDataPath = dir;
        EngineHost.Reset();
        Scenes.Register();
        Scenes.BuildSoundManager();
        EngineHost.LoadScene(args.Length > 0 ? args[0] : "StageList");
        Commands.Run("wait 0.5");
        string line;
        while ((line = Console.ReadLine()) != null) Commands.Run(line);
        // Unity writes the player prefs when the application quits.
        PlayerPrefs.Save();
    }
}
