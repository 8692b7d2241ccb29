// The start: does the Unity player's part. It creates the boot script, runs frames of 1/30 s and
// passes typed commands (taps, keys, waits) to the game; see README.md for the commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using jalriNor.Unity.GameObjects;
using UnityEngine;

public static class Program
{
    const float Frame = 1f / 30f;

    static int Main(string[] args)
    {
        Start();
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        string line;
        while (!Application.quitRequested && (line = input.ReadLine()) != null)
        {
            try
            {
                if (!Execute(line))
                    break;
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        // As Unity's player does when the app closes.
        PlayerPrefs.Save();
        return 0;
    }

    // What Unity's player does at launch: the screen, then the first scene's boot script.
    public static void Start()
    {
        EngineLoop.Reset();
        Screen.SetResolution(1280, 720, false);
        Type launch = Assembly.Load("Game").GetType("Game.GameLaunch");
        if (launch == null)
            Console.WriteLine("Game.GameLaunch is not in the build yet: the commands run on an empty scene.");
        else
            new GameObject("GameLaunch").AddComponent(launch);
        EngineLoop.Step(Frame);
    }

    // One command line; false for quit.
    public static bool Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
            return true;
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "quit":
                return false;
            case "wait":
                EngineLoop.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                EngineLoop.Step(Frame);
                EngineLoop.Step(Frame);
                break;
            case "tap":
                Touch(rest, true, true);
                break;
            case "press":
                Press(rest);
                break;
            case "release":
                Touch(rest, false, true);
                break;
            case "drag":
                Drag(rest);
                break;
            case "type":
                TypeText(rest);
                break;
            case "show":
                Show(rest);
                break;
            default:
                Console.WriteLine("unknown command: " + command + " (wait, tap, press, release, drag, key, type, show, quit)");
                break;
        }
        return true;
    }

    static GameObject Target(string path)
    {
        GameObject go = EngineLoop.FindByPath(path);
        if (go == null || !go.activeInHierarchy)
        {
            Console.WriteLine("no active object at " + path);
            return null;
        }
        return go;
    }

    // The object a press holds until its release; a drag on it moves that touch.
    static GameObject held;
    static Vector2? touchAt;

    // press PATH [X Y]: a held touch on PATH, at the screen point X, Y when given (else the middle).
    static void Press(string rest)
    {
        string[] words = rest.Split(' ');
        var culture = System.Globalization.CultureInfo.InvariantCulture;
        float x, y;
        if (words.Length >= 3 && EngineLoop.FindByPath(rest) == null
            && float.TryParse(words[words.Length - 2], System.Globalization.NumberStyles.Float, culture, out x)
            && float.TryParse(words[words.Length - 1], System.Globalization.NumberStyles.Float, culture, out y))
        {
            touchAt = new Vector2(x, y);
            rest = string.Join(" ", words, 0, words.Length - 2);
        }
        Touch(rest, true, false);
        touchAt = null;
    }

    static void Touch(string path, bool down, bool up)
    {
        GameObject go = Target(path);
        if (go == null)
            return;
        Begin(go);
        held = up ? null : go;
        if (down)
            UICamera.Notify(go, "OnPress", true);
        if (up)
        {
            UICamera.Notify(go, "OnPress", false);
            UICamera.Notify(go, "OnClick", null);
        }
        EngineLoop.Step(Frame);
    }

    // A touch starts at the middle of the screen, on the object the host names.
    static void Begin(GameObject go)
    {
        UICamera.currentTouchID = 0;
        UICamera.currentTouch = new UICamera.MouseOrTouch();
        UICamera.currentTouch.pressed = go;
        UICamera.hoveredObject = go;
        UICamera.lastTouchPosition = touchAt ?? new Vector2(Screen.width / 2f, Screen.height / 2f);
    }

    // drag PATH DX DY: the last two words are the drag in screen pixels.
    static void Drag(string rest)
    {
        string[] words = rest.Split(' ');
        if (words.Length < 3)
        {
            Console.WriteLine("drag PATH DX DY");
            return;
        }
        var culture = System.Globalization.CultureInfo.InvariantCulture;
        Vector2 delta = new Vector2(float.Parse(words[words.Length - 2], culture), float.Parse(words[words.Length - 1], culture));
        GameObject go = Target(string.Join(" ", words, 0, words.Length - 2));
        if (go == null)
            return;
        // A drag on a held touch moves it and keeps it held.
        bool isHeld = go == held;
        if (!isHeld)
        {
            Begin(go);
            UICamera.Notify(go, "OnPress", true);
            UICamera.Notify(go, "OnDragStart", null);
        }
        UICamera.currentTouch.delta = delta;
        UICamera.currentTouch.totalDelta = delta;
        UICamera.lastTouchPosition += delta;
        UICamera.Notify(go, "OnDrag", delta);
        EngineLoop.Step(Frame);
        if (isHeld)
            return;
        UICamera.Notify(go, "OnDragEnd", null);
        UICamera.Notify(go, "OnPress", false);
        EngineLoop.Step(Frame);
    }

    // type PATH TEXT: the text field at PATH gets TEXT, as the phone's keyboard sets it. The path is the
    // longest run of first words that names an object; the rest is the text.
    static void TypeText(string rest)
    {
        string[] words = rest.Split(' ');
        int n = words.Length;
        while (n > 1 && EngineLoop.FindByPath(string.Join(" ", words, 0, n)) == null)
            n--;
        GameObject go = Target(string.Join(" ", words, 0, n));
        if (go == null)
            return;
        UIInput input = Get<UIInput>(go.transform);
        if (input == null)
        {
            Console.WriteLine("no text field at " + go.GetFullPath());
            return;
        }
        input.value = string.Join(" ", words, n, words.Length - n);
        EngineLoop.Step(Frame);
    }

    static void Show(string path)
    {
        var roots = new List<GameObject>();
        if (path.Length == 0)
            roots.AddRange(EngineLoop.Roots());
        else
        {
            GameObject go = Target(path);
            if (go == null)
                return;
            roots.Add(go);
        }
        foreach (GameObject root in roots)
            Show(root.transform, root.GetFullPath());
    }

    static void Show(Transform t, string path)
    {
        if (!t.gameObject.activeInHierarchy)
            return;
        var seen = new StringBuilder(path);
        UILabel label = Get<UILabel>(t);
        if (label != null && label.enabled)
            seen.Append("  label \"").Append(label.text).Append('"');
        UISprite sprite = Get<UISprite>(t);
        if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
            seen.Append("  sprite ").Append(sprite.spriteName);
        UIWidget widget = Get<UIWidget>(t);
        if (widget != null && widget.enabled && widget.color != Color.white)
            seen.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "  color RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})",
                widget.color.r, widget.color.g, widget.color.b, widget.color.a));
        UIProgressBar bar = Get<UIProgressBar>(t);
        if (bar != null)
            seen.Append("  value ").Append(bar.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
        UIToggle toggle = Get<UIToggle>(t);
        if (toggle != null)
            seen.Append(toggle.value ? "  on" : "  off");
        UIButton button = Get<UIButton>(t);
        if (button != null && !button.isEnabled)
            seen.Append("  disabled");
        Console.WriteLine(seen.ToString());
        foreach (Transform child in t)
            Show(child, path + "/" + child.name);
    }

    // GetComponents, not GetComponent: on a placeholder GetComponent would add the widget.
    static T Get<T>(Transform t) where T : Component
    {
        T[] all = t.GetComponents<T>();
        return all.Length > 0 ? all[0] : null;
    }
}
