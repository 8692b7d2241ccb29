using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
        ResetStatics();
        EngineLoop.Reset();
        Screen.SetResolution(1280, 720, false);
        Console.SetError(errors = new StringWriter());
        return dir;
    }

    // What the engine stand-in logged to standard error since the boot: a script's exception is logged
    // there ("Exception: ..."), as Unity logs it, and the game goes on.
    static StringWriter errors = new StringWriter();

    /// <summary>
    /// Fails the test when a script threw since the boot.
    /// </summary>
    public static void NoScriptThrew()
    {
        string log = errors.ToString();
        int at = log.IndexOf("Exception: ", StringComparison.Ordinal);
        if (at >= 0)
            Assert.Fail("a script threw: " + log.Substring(at, Math.Min(1500, log.Length - at)));
    }

    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>
    /// Each test is a fresh launch: the game's static fields get back the values they had when its
    /// types were first loaded, and the scene parameters are forgotten.
    /// </summary>
    static void ResetStatics()
    {
        const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        if (initialStatics == null)
        {
            initialStatics = new Dictionary<FieldInfo, object>();
            foreach (Type type in typeof(BFController).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                    continue;
                foreach (FieldInfo field in type.GetFields(flags))
                    if (!field.IsLiteral && !field.IsInitOnly)
                        initialStatics[field] = field.GetValue(null);
            }
        }
        foreach (var pair in initialStatics)
            pair.Key.SetValue(null, pair.Value);
        typeof(jalriNor.Cs.Singleton<jalriNor.Unity.Scenes.SceneManager>).GetField("sInstance", flags).SetValue(null, null);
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
    /// The game started again on the same save: a new launch, as a player's next session.
    /// </summary>
    public static void Restart()
    {
        ResetStatics();
        Program.Start();
    }

    /// <summary>
    /// One host command, as a player types it: "tap PATH", "wait 2", "key Escape"...
    /// </summary>
    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Program.Execute(command);
        NoScriptThrew();
    }

    /// <summary>
    /// Starts the game and waits for the title screen, closing the daily gift if it pops up.
    /// </summary>
    public static void ToTitle()
    {
        Start();
        Do("wait 8");
        CloseDailyGift();
    }

    /// <summary>
    /// The daily gift pops up by itself on a session's first title visit: closed as a player does.
    /// </summary>
    public static void CloseDailyGift()
    {
        GameObject close = Find("MainUI/dailygiftpanel/dailygift_closepanel/dailygift_closebutton");
        if (close != null && close.activeInHierarchy)
            Do("tap MainUI/dailygiftpanel/dailygift_closepanel/dailygift_closebutton", "wait 1");
    }

    public static GameObject Find(string path)
    {
        return EngineLoop.FindByPath(path);
    }
}
