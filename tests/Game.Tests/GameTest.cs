using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the engine stand-in as the host does, with a save folder of the test's own.
/// </summary>
public static class GameTest
{
    public const float Frame = 1f / 30f;

    public static string Boot()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        EngineLoop.Reset();
        Screen.SetResolution(1280, 720, false);
        return dir;
    }

    /// <summary>
    /// Starts the game as a player does (the host's start), in a fresh save folder.
    /// </summary>
    public static string Start()
    {
        string dir = Boot();
        Program.Start();
        return dir;
    }

    /// <summary>
    /// One host command, as a player types it: "tap PATH", "wait 2", "key Escape"...
    /// </summary>
    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Program.Execute(command);
    }

    public static GameObject Find(string path)
    {
        return EngineLoop.FindByPath(path);
    }
}
