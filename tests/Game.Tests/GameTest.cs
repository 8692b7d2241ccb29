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
}
