// The host: plays the engine's part for the game. It loads the Boot scene of the install folder
// given (default: the repository root), then reads commands from standard input, a line each.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// 12: One frame is 1/30 s, about 0.033 s; every command that advances the game steps by this much
/// per frame.
/// </summary>
public static class Program
{
    private const float FrameTime = 1f / 30;

    public static void Main(string[] args)
    {
        // Without an argument, the folder is found by walking up from the executable's directory.
        string dir = args.Length > 0 ? Path.GetFullPath(args[0]) : FindRepositoryRoot();
        Start(dir);
        string line;
        // The loop ends at the end of input, when ReadLine returns null, or when Run returns false
        // for "quit".
        while ((line = Console.ReadLine()) != null && Run(line.Trim()))
        {
        }
    }

    /// <summary>Registers the scenes and loads Boot; the Boot scene's Preloader then shows the map.</summary>
    public static void Start(string dir)
    {
        Application.dataPath = Path.Combine(dir, "Data");
        Application.platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
        EngineHost.Scenes = Scenes.Order;
        EngineHost.SceneBuilder = Scenes.Build;
        Application.LoadLevel("Boot");
        EngineHost.Run(1f);
    }

    public static string FindRepositoryRoot()
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir.Parent != null && !Directory.Exists(Path.Combine(dir.FullName, "Fonts"))) dir = dir.Parent;
        return dir.FullName;
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Run(string line)
    {
        // Runs of spaces collapse, so "click  10 20" gives ["click", "10", "20"].
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        try
        {
            // A command given too few words fails on a[i] in Command and is caught below; a bad
            // number fails in float.Parse. Any other exception is not caught here.
            return Command(words[0], words.Skip(1).ToArray());
        }
        catch (FormatException)
        {
            Console.WriteLine("Bad number in: " + line);
        }
        catch (IndexOutOfRangeException)
        {
            Console.WriteLine("Missing arguments in: " + line);
        }
        // After a reported error the loop keeps reading commands.
        return true;
    }

    private static float Number(string text)
    {
        // The invariant culture makes "0.5" parse with a dot whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private static bool Command(string command, string[] a)
    {
        switch (command)
        {
            case "quit":
                return false;
            case "load":
                Application.LoadLevel(a[0]);
                EngineHost.Frame(FrameTime);
                break;
            case "move":
                // A move changes only the position, with the button up, and runs one frame.
                Pointer(a[0], a[1], false);
                break;
            case "click":
                // A click is a press and a release at the same point, two frames in all.
                Pointer(a[0], a[1], true);
                Pointer(a[0], a[1], false);
                break;
            case "drag":
                // A drag presses at the first point, moves there still pressed and releases at the
                // second point, three frames in all.
                Pointer(a[0], a[1], true);
                Pointer(a[2], a[3], true);
                Pointer(a[2], a[3], false);
                break;
            case "send":
                // Every word after the message is joined with single spaces into one string
                // argument; with none, the argument is null.
                Send(a[0], a[1], a.Length > 2 ? string.Join(" ", a.Skip(2)) : null);
                break;
            case "wait":
                EngineHost.Run(Number(a[0]), FrameTime);
                break;
            case "show":
                Show(a[0]);
                break;
            default:
                Console.WriteLine("Unknown command: " + command);
                break;
        }
        return true;
    }

    /// <summary>Puts the pointer at a point with the button up or down, and runs a frame.</summary>
    private static void Pointer(string x, string y, bool pressed)
    {
        EngineHost.SetPointer(Number(x), Number(y), pressed);
        EngineHost.Frame(FrameTime);
    }

    private static void Send(string name, string message, string arg)
    {
        GameObject go = EngineHost.Find(name);
        if (go == null)
        {
            Console.WriteLine("No object " + name);
            return;
        }
        // The found object gets the message, and one frame then runs.
        go.SendMessage(message, arg);
        EngineHost.Frame(FrameTime);
    }

    /// <summary>Shows an object found by a path A/B/C, as GameObject.Find reads one: A by name (inactive too), then each a child of the one before.</summary>
    private static void Show(string path)
    {
        string[] names = path.Split('/');
        GameObject go = EngineHost.Find(names[0]);
        // The walk stops at the first name with no matching child, leaving go null, so the "No
        // object" line below is printed.
        for (int i = 1; i < names.Length && go != null; i++)
        {
            Transform child = go.transform.FindChild(names[i]);
            go = child == null ? null : child.gameObject;
        }
        if (go == null)
        {
            Console.WriteLine("No object " + path);
            return;
        }
        string text = go.name + " active=" + go.activeInHierarchy + " position=" + go.transform.position + " scale=" + go.transform.localScale;
        tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
        // Newlines are escaped so each shown object stays on one output line.
        if (mesh != null) text += " text=\"" + mesh.text.Replace("\n", "\\n") + "\"";
        tk2dSprite sprite = go.GetComponent<tk2dSprite>();
        if (sprite != null) text += " sprite=" + sprite.CurrentSpriteName + " alpha=" + sprite.colorAlpha;
        // When the object has no tk2dSprite, the cast gives null and no clip is printed.
        tk2dAnimatedSprite animated = sprite as tk2dAnimatedSprite;
        if (animated != null) text += " clip=" + animated.CurrentClip;
        Animation animation = go.GetComponent<Animation>();
        if (animation != null) text += " animation=" + animation.playingClip;
        Console.WriteLine(text);
    }
}
