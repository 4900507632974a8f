using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 8: the world map, its markers, flag, medals and hints.</summary>
public class MapTests
{
    private static Action<string> Saved(params string[] lines)
    {
        return dir => File.WriteAllLines(Path.Combine(dir, "PlayerPrefs.txt"), new[] { "profile.current=Player" }.Concat(lines));
    }

    /// <summary>Saves, and adds medal times for one more level to the shipped config (it holds level1's only).</summary>
    private static Action<string> SavedWithTimes(string level, params string[] lines)
    {
        return dir =>
        {
            Saved(lines)(dir);
            File.WriteAllText(Path.Combine(dir, "config.txt"), File.ReadAllText(Path.Combine(Program.FindRepositoryRoot(), "Resources", "Config", "config.txt"))
                + "\nlevel." + level + ".time.gold=300\nlevel." + level + ".time.silver=600\n");
        };
    }

    private static string Clip(string marker)
    {
        return Play.Get<tk2dAnimatedSprite>(marker).CurrentClip;
    }

    private static Vector3 Flag()
    {
        return Play.Find("MapMarker(Clone)").transform.position;
    }

    private static string HintText()
    {
        return Play.Find("Hint(Clone)").transform.FindChild("text").GetComponent<tk2dTextMesh>().text;
    }

    /// <summary>A saved time colours its marker by medal, the next level is unlocked and flagged.</summary>
    [Fact]
    public void SavedTimeGivesMedalAndUnlocksNext()
    {
        Play.Boot(Saved("Player.level1.best=299"));
        Assert.Equal("gold_marker", Clip("Marker1"));
        Assert.Equal("green_marker", Clip("Marker2"));
        Assert.False(Play.Find("Marker3").activeInHierarchy);
        Assert.Equal(new Vector3(-360, 280, -15), Flag());
        Assert.Empty(Play.Errors());
    }

    /// <summary>The medal limits are strict: a time equal to the gold limit earns silver, equal to silver bronze.</summary>
    [Fact]
    public void MedalLimitsAreStrict()
    {
        Play.Boot(Saved("Player.level1.best=300"));
        Assert.Equal("silver_marker", Clip("Marker1"));
        Assert.Equal(MarkerHint.MedalType.SILVER, Play.Get<MarkerHint>("Marker1").medal);
        Assert.Equal(300f, Play.Get<MarkerHint>("Marker1").bestTime);
        Play.Boot(Saved("Player.level1.best=600"));
        Assert.Equal("bronze_marker", Clip("Marker1"));
        Assert.Equal(MarkerHint.MedalType.BRONZE, Play.Get<MarkerHint>("Marker1").medal);
    }

    /// <summary>A time of -1 (saved, not completed): only Marker1 shows, green, with no medal.</summary>
    [Fact]
    public void UncompletedLevelLeavesFirstMarkerOpen()
    {
        Play.Boot(Saved("Player.level1.best=-1"));
        Assert.Equal("green_marker", Clip("Marker1"));
        Assert.False(Play.Find("Marker2").activeInHierarchy);
        Assert.Equal(MarkerHint.MedalType.NONE, Play.Get<MarkerHint>("Marker1").medal);
        Assert.Equal(-1f, Play.Get<MarkerHint>("Marker1").bestTime);
        Assert.Equal(new Vector3(-450, 280, -15), Flag());
    }

    /// <summary>The highest completed Order decides the next level; markers map to levels by name (Marker26 is level37); after 55 it wraps to Marker1.</summary>
    [Fact]
    public void NextLevelFollowsHighestOrderAndWraps()
    {
        Play.Boot(SavedWithTimes("37", "Player.level1.best=10", "Player.level37.best=10"));
        Assert.Equal("gold_marker", Clip("Marker26"));
        Assert.Equal("green_marker", Clip("Marker27"));
        Assert.False(Play.Find("Marker2").activeInHierarchy);

        Play.Boot(SavedWithTimes("55", "Player.level55.best=10"));
        Assert.Equal("green_marker", Clip("Marker1"));
        Assert.Equal("gold_marker", Clip("Marker55"));
        Vector3 first = Play.Find("Marker1").transform.position;
        Assert.Equal(new Vector3(first.x, first.y + 30, first.z - 10), Flag());
        Assert.Empty(Play.Errors());
    }

    /// <summary>A click on an active marker moves the flag over it; an inactive one cannot take it.</summary>
    [Fact]
    public void ClickOnActiveMarkerMovesFlag()
    {
        Play.Boot(Saved("Player.level1.best=10"));
        Play.Do("click -450 250");
        Assert.Equal(new Vector3(-450, 280, -15), Flag());
        MapManager.GetInstance().ShowFlag(Play.Get<MapMarker>("Marker3"));
        Assert.Equal(new Vector3(-450, 280, -15), Flag());
        Play.Do("send MapManager PlaySelectedLevel");
        Assert.Equal("level1", Application.loadedLevelName);
    }

    /// <summary>Play opens the flagged level, or its comics first where one is set (Marker17: Comics2).</summary>
    [Fact]
    public void PlayOpensComicsBeforeLevel17()
    {
        Play.Boot();
        Play.Do("send MapManager OpenEntireMap", "click 0 130", "send MapManager PlaySelectedLevel");
        Assert.Equal("Comics2", Application.loadedLevelName);
    }

    /// <summary>OpenEntireMap shows every marker; a second call goes back to the saved progress.</summary>
    [Fact]
    public void OpenEntireMapToggles()
    {
        Play.Boot();
        Play.Do("send MapManager OpenEntireMap");
        Assert.All(Enumerable.Range(1, 55), i => Assert.True(Play.Find("Marker" + i).activeInHierarchy));
        Play.Do("send MapManager OpenEntireMap");
        Assert.True(Play.Find("Marker1").activeInHierarchy);
        Assert.All(Enumerable.Range(2, 54), i => Assert.False(Play.Find("Marker" + i).activeInHierarchy));
        Assert.Equal("green_marker", Clip("Marker1"));
    }

    /// <summary>The main menu button loads MainScreen.</summary>
    [Fact]
    public void MainMenuLoadsMainScreen()
    {
        Play.Boot();
        Play.Do("send MapManager ShowMainMenu");
        Assert.Equal("MainScreen", Application.loadedLevelName);
    }

    /// <summary>The pointer over a marker shows its title and best time (m:ss); leaving removes it; no time when unsaved.</summary>
    [Fact]
    public void HintOverMarkerShowsTitleAndBestTime()
    {
        Play.Boot(Saved("Player.level1.best=65.4"));
        Play.Do("move -450 250");
        Assert.Equal(new Vector3(-450, 310, -82), Play.Find("Hint(Clone)").transform.position);
        Assert.Equal("Level 1\nBest time: 1:05", HintText());
        Play.Do("move -360 250");
        Assert.Equal("Level 2", HintText());
        Play.Do("move 0 0");
        Assert.Null(Play.Find("Hint(Clone)"));
    }
}
