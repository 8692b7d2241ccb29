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
        Phone.UnityPlayer.currentActivity.lastToast = null;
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

    /// <summary>
    /// A player past the menu tutorial: a first start, the tutorial marked done, and the game started again, at the title.
    /// </summary>
    public static string StartReturningPlayer()
    {
        string dir = Start();
        Do("wait 8");
        BFController.Instance.model.TutorialStep = 4;
        Restart();
        Do("wait 8");
        return dir;
    }

    // The title's start button, the level select's start, the play scene's HUD, its fire button and the drag area that turns the view.
    public const string Title = "MainUI/loadingstartpanel/loadingstart_start_panel/loadingstart_start_startpanel/loadingstart_start_startbutton";
    public const string LevelStart = "MainUI/levelmodepanel/levelmode_mission_panel/levelmode_mission_play/levelmode_mission_play/levelmode_yellow";
    public const string Hud = "PlayingUI/Camera/Anchor/gameplaypanel/";
    public const string Fire = Hud + "gameplay_edit_ui/gameplay_shoot/gameplay_booster_back2";
    public const string View = Hud + "bg_cam_drag_controll";

    /// <summary>
    /// A new player starts the first level from the level select, as a player taps it.
    /// </summary>
    public static void PlayFirstLevel()
    {
        ToTitle();
        PlayFromLevelSelect();
    }

    /// <summary>
    /// From the title, the level that the level select offers.
    /// </summary>
    public static void PlayFromLevelSelect()
    {
        Do("tap " + Title, "wait 1", "tap MainUI/mainpanel/main_battlepanel/main_battlebutton", "wait 1", "tap " + LevelStart, "wait 10");
    }

    /// <summary>
    /// Drags the view until the camera looks at point, as a player lines up a target (unzoomed).
    /// </summary>
    public static void AimAt(Vector3 point)
    {
        Transform cam = GlobalReference.Instance.camScene.transform;
        Vector3 d = point - cam.position;
        float yaw = Mathf.DeltaAngle(cam.eulerAngles.y, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg);
        float pitch = Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg + Mathf.DeltaAngle(0, cam.eulerAngles.x);
        float factor = PlayerMotor.Instance.rotateSpeed / Screen.height * SettingManager.Instance.sentiveFactor;
        Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2}", View, yaw / factor, pitch / factor));
    }

    /// <summary>
    /// Turns the view onto a point (three drags, for a moving player), then holds fire for a moment.
    /// </summary>
    public static void ShootAt(Vector3 point)
    {
        for (int i = 0; i < 3; i++)
            AimAt(point);
        Do("press " + Fire, "wait 0.3", "release " + Fire);
    }

    /// <summary>
    /// The middle of an enemy's head collider, where a shot at the head lands.
    /// </summary>
    public static Vector3 Head(GameObject enemy)
    {
        foreach (EnemyColliderReceiver part in enemy.GetComponentsInChildren<EnemyColliderReceiver>())
            if (part.organ == GlobalConfig.BodyOrgan.Head)
                return part.GetComponent<Collider>().bounds.center;
        return enemy.transform.position;
    }

    public static string Text(string path)
    {
        return Find(path).GetComponent<UILabel>().text;
    }

    public static bool Active(string path)
    {
        GameObject go = Find(path);
        return go != null && go.activeInHierarchy;
    }

    public static GameObject Find(string path)
    {
        return EngineLoop.FindByPath(path);
    }
}
