/*
 * Checks the start-up state. This covers the lookup tables and cursor flag that Init builds at
 * boot, and the Managers object that survives scene loads. It also covers ScreenInfo's default
 * sizes and Printer's log format. Tests that change static state save it first and put it back in
 * finally, so later tests boot as usual.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using R = ResourceManager.ResourceType;

/// <summary>Jobs 4, 5, 15: Init's tables and cursor, Managers, ScreenInfo, Printer.</summary>
public class StartupTests
{
    /// <summary>
    /// The counts fix each table's size. The spot checks show that ROOM uses the worker icon, IRON
    /// has no icon and WORKER emits nothing.
    /// </summary>
    [Fact]
    public void InitTablesBuiltAtBoot()
    {
        Play.Boot();
        Assert.Equal(13, Init.ResourceIcons.Count);
        Assert.Equal("worker_icon", Init.ResourceIcons[R.ROOM]);
        Assert.False(Init.ResourceIcons.ContainsKey(R.IRON));
        Assert.Equal(8, Init.EmmitTypes.Count);
        Assert.Equal("Resources/Iron", Init.EmmitTypes[R.IRON]);
        Assert.False(Init.EmmitTypes.ContainsKey(R.WORKER));
        Assert.Equal(68, Init.ConstructionTypes.Count);
        Assert.True(Init.ConstructionTypes.ContainsKey(BuildingManager.ConstructionType.BRIDGE_UP_LEFT_8));
        Assert.False(Init.InitCustomCursor);
    }

    /// <summary>On Windows (player, editor) Initialize again sets the cursor and rebuilds tables.</summary>
    [Fact]
    public void WindowsCursorOnInitialize()
    {
        Play.Boot();
        // The platform, the cursor flag and a copy of the cursor table are saved for finally;
        // ToList copies the entries before Clear empties the table.
        var (platform, enabled, cursors) = (Application.platform, UnityWinUtility.CustomCursorEnabled, UnityWinUtility.Cursors.ToList());
        try
        {
            foreach (RuntimePlatform windows in new[] { RuntimePlatform.WindowsPlayer, RuntimePlatform.WindowsEditor })
            {
                // Flags and table are reset before each platform, so the assertions show that this
                // Initialize call set them, not the previous pass.
                Init.InitCustomCursor = UnityWinUtility.CustomCursorEnabled = false;
                UnityWinUtility.Cursors.Clear();
                Application.platform = windows;
                Init.Initialize();
                Assert.True(Init.InitCustomCursor && UnityWinUtility.CustomCursorEnabled);
                Assert.Equal("WinCursor/normal.cur", UnityWinUtility.Cursors[1]);
                // Initializing again rebuilds the construction table and keeps it at 68 entries.
                Assert.Equal(68, Init.ConstructionTypes.Count);
            }
        }
        finally
        {
            Application.platform = platform;
            Init.InitCustomCursor = false;
            UnityWinUtility.CustomCursorEnabled = enabled;
            UnityWinUtility.Cursors.Clear();
            // The saved entries are copied back one by one into the same table object.
            foreach (var c in cursors) UnityWinUtility.Cursors[c.Key] = c.Value;
        }
    }

    /// <summary>Managers made once, kept across scenes, placed; its audio switches.</summary>
    [Fact]
    public void ManagersCreatedOncePlacedAndAudio()
    {
        Play.Boot();
        Managers managers = Managers.GetInstance();
        Play.Do("load level1", "load Map");
        // Two scene loads keep the same instance. The single object and the single creation log
        // line show that no second instance was made.
        Assert.Same(managers, Managers.GetInstance());
        Assert.Single(Object.FindObjectsOfType(typeof(Managers)));
        Assert.Single(EngineHost.Log, l => l == "LOG = Managers Created =");
        // The screen and story managers have their own fixed depths, one checked in world space
        // and one in local space.
        Assert.Equal(-1f, managers.transform.position.z);
        Assert.Equal(-98f, Play.Find("ScreenManager").transform.position.z);
        Assert.Equal(-92f, Play.Find("StoryManagers").transform.localPosition.z);
        // With the audio manager off, PlaySound stays silent instead of failing; switching it back
        // on plays again.
        managers.SetActiveAudioManager(false);
        AudioManager.GetInstance().PlaySound("pick");
        Assert.False(Play.Get<AudioSource>("pick").isPlaying);
        managers.SetActiveAudioManager(true);
        AudioManager.GetInstance().PlaySound("pick");
        Assert.True(Play.Get<AudioSource>("pick").isPlaying);
        // An unknown sound name logs one error rather than throwing.
        AudioManager.GetInstance().PlaySound("nothing");
        Assert.Equal("ERROR AudioManager: no sound nothing", Assert.Single(Play.Errors()));
    }

    /// <summary>
    /// This test needs no boot, because the four sizes are fixed defaults.
    /// </summary>
    [Fact]
    public void ScreenInfoDefaults()
    {
        Assert.Equal(new[] { 1024, 768, 1920, 1080 },
            new[] { ScreenInfo.GetScreenWidth(), ScreenInfo.GetScreenHeight(), ScreenInfo.GetDesktopWidth(), ScreenInfo.GetDesktopHeight() });
    }

    [Fact]
    public void PrinterLogsArray()
    {
        Play.Boot();
        // The boot log is cleared so that only Printer's lines are compared.
        EngineHost.Log.Clear();
        Vector2 a = new Vector2(1, 2), b = new Vector2(3, 4);
        Printer.PrintArrayVec2(new[] { a, b });
        // Each element is logged with its index in parentheses, between two dashed lines.
        Assert.Equal(new[] { "LOG ------", "LOG " + a + " (0)", "LOG " + b + " (1)", "LOG ------" }, EngineHost.Log);
    }
}
