// Test helpers: each test starts the game afresh in its own install folder, as the example host
// does, and drives it with the host's own commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>
    /// A fresh engine and a new install folder holding the shipped fonts; prepare may write more
    /// into it before the Boot scene loads. The game then shows the map.
    /// </summary>
    public static string Boot(Action<string> prepare = null)
    {
        EngineHost.Reset();
        EngineHost.LogWriter = line => { };
        Init.InitCustomCursor = false;
        string dir = Directory.CreateTempSubdirectory("game").FullName;
        string fonts = Path.Combine(Program.FindRepositoryRoot(), "Fonts", "en");
        Directory.CreateDirectory(Path.Combine(dir, "Fonts", "en"));
        foreach (string file in Directory.GetFiles(fonts)) File.Copy(file, Path.Combine(dir, "Fonts", "en", Path.GetFileName(file)));
        if (prepare != null) prepare(dir);
        Program.Start(dir);
        return dir;
    }

    /// <summary>Boots, then opens level1 from the map and closes its briefing.</summary>
    public static void Level1(Action<string> prepare = null)
    {
        Boot(prepare);
        Do("send MapManager PlaySelectedLevel", "wait 0.2", "send Briefing Close", "wait 1.5");
        SkipDialogs();
    }

    /// <summary>Clicks the NPC, then taps each dialog bubble away until the talk is over.</summary>
    public static void TalkTo(string npc)
    {
        Vector3 at = Find(npc).transform.position;
        Do(Click(at.x, at.y - 20));
        SkipDialogs();
    }

    /// <summary>Plays the first count of level1's four goal groups; dawdle adds seconds after each group.</summary>
    public static void Groups(int count, int dawdle)
    {
        string[][] groups = { new[] { "Farmer", "Gnome", "Elder" }, new[] { "Farmer", "Monk", "Ogr" }, new[] { "Stonemanson", "Seamaid", "Gnome" }, new[] { "BanditRingleader" } };
        foreach (string[] group in groups.Take(count))
        {
            foreach (string npc in group) TalkTo(npc);
            Do("wait " + (4 + dawdle));
            SkipDialogs();
        }
    }

    public static void SkipDialogs()
    {
        for (int i = 0; i < 10 && DialogManager.GetInstance().IsStillTalking(); i++)
        {
            GameObject bubble = UnityEngine.Object.FindObjectsOfType(typeof(DialogItem)).Cast<DialogItem>().First().gameObject;
            Do(Click(bubble.transform.position.x, bubble.transform.position.y));
        }
        Do("wait 0.1");
    }

    public static string Click(float x, float y)
    {
        return "click " + x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + y.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    public static GameObject Find(string name)
    {
        return EngineHost.Find(name);
    }

    public static T Get<T>(string name) where T : Component
    {
        return Find(name).GetComponent<T>();
    }

    public static string Text(string name)
    {
        return Get<tk2dTextMesh>(name).text;
    }

    public static string[] Errors()
    {
        return EngineHost.Log.Where(l => l.StartsWith("ERROR")).ToArray();
    }
}
