// The start: does Unity's part for the game. It registers the scene and prefab builders, loads the
// first scene and then takes a player's input as commands from stdin (see Commands.cs).
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public const string FirstScene = "Splash";

        public static int Main(string[] args)
        {
            // The default save folder lies under the user's local application data; --data
            // replaces it.
            Application.persistentDataPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "domino-puzzle");
            // Options are read as name and value pairs; a final option without a value is ignored,
            // because the loop stops when i + 1 reaches the length.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--data": Application.persistentDataPath = Path.GetFullPath(value); break;
                    case "--version-url": Constants.VersionCheckUrl = value; break;
                    // This option overwrites the version check URL with whatever
                    // VersionServer.Start returns, and a later --version-url overwrites it again,
                    // so the order of options matters.
                    case "--server-version": VersionServer.Version = value; Constants.VersionCheckUrl = VersionServer.Start(); break;
                    case "--app-version": UnityPlayerActivity.AppVersion = value; break;
                    case "--whaff": UnityPlayerActivity.WhaffInstalled = value; break;
                    // An unknown option exits with code 2 before any folder or scene is created.
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            Console.WriteLine("save data: " + Application.persistentDataPath);
            // Scenes and prefabs are looked up by name, so Register must run before the first
            // LoadScene.
            SceneBook.Register();
            Engine.LoadScene(FirstScene);
            Engine.Step();
            string line;
            // QuitRequested is checked before each read, so "quit" ends the loop without waiting
            // for more input; end of stdin ends it too.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string output = Commands.Execute(line);
                // Null or empty results print nothing, so commands that succeed are silent.
                if (!string.IsNullOrEmpty(output)) Console.WriteLine(output);
            }
            return 0;
        }
    }
}
