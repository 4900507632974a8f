using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 9: the level's briefing, its start, the final window and the next scene.</summary>
public class BriefingTests
{
    private static string Child(string parent, string name)
    {
        return Play.Find(parent).transform.FindChild(name).GetComponent<tk2dTextMesh>().text;
    }

    private static float Clock()
    {
        return TaskManager.GetInstance().GetLevelTime();
    }

    private static void FinishLevel1(int dawdle)
    {
        Play.Groups(4, dawdle);
        Play.Do("wait 8");
    }

    /// <summary>
    /// The briefing shows level1's title, text and first goals; Close starts the clock, controls follow after 1.3 s.
    /// A second game's new manager shows its briefing too.
    /// </summary>
    [Fact]
    public void BriefingShowsLevelAndCloseStartsIt()
    {
        Play.Boot();
        Play.Do("send MapManager PlaySelectedLevel", "wait 0.2");
        Assert.Equal("Level 1", Child("Briefing", "title"));
        Assert.StartsWith("The valley is cut off. Clear the fog,", Child("Briefing", "text").Replace("\n", " "));
        Assert.StartsWith("Open the field\nRepair the mine\nBring the powder", Play.Text("task_text"));
        Assert.Equal(0f, Clock());

        SelectionManager.GetInstance().PauseControl = false;
        Play.Do("send Briefing Close", "wait 0.5");
        Assert.True(Clock() > 0.4f);
        Assert.False(PauseManager.GetInstance().enabled);
        Assert.False(SelectionManager.GetInstance().PauseControl);
        Play.Do("wait 1");
        Assert.True(PauseManager.GetInstance().enabled);
        Assert.True(SelectionManager.GetInstance().PauseControl);
        Assert.Empty(Play.Errors());

        Play.Boot();
        Play.Do("send MapManager PlaySelectedLevel", "wait 0.2");
        Assert.Equal("Level 1", Child("Briefing", "title"));
    }

    /// <summary>
    /// The last goal brings the final window (times, advice, medal by time) and saves the time;
    /// a second, slower run keeps the first time as best and earns a lower medal.
    /// </summary>
    [Fact]
    public void FinalWindowShowsTimesAndKeepsBest()
    {
        string dir = Play.Boot(d => File.WriteAllText(Path.Combine(d, "config.txt"),
            File.ReadAllText(Path.Combine(Program.FindRepositoryRoot(), "Resources", "Config", "config.txt")) + "\nlevel.1.time.gold=18\n"));
        Play.Do("send MapManager PlaySelectedLevel", "wait 0.2", "send Briefing Close", "wait 1.5");
        Play.SkipDialogs();
        FinishLevel1(0);
        string prefs = File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt"));
        Assert.Contains("Player.level1.best=15.", prefs);
        Assert.Equal("Your time: 0:15", Play.Text("text_your_time"));
        Assert.Equal("Best time: 0:15", Play.Text("text_best_time"));
        LocalizationManager texts = LocalizationManager.GetInstance();
        Assert.Contains(Play.Text("advice_text").Replace("\n", " "), Enumerable.Range(1, texts.AdviceCount).Select(i => texts.Get("advice" + i)));
        Assert.Equal("medal_gold", Play.Get<tk2dSprite>("medal").CurrentSpriteName);

        Play.Do("send BriefingFinal NextScene");
        Assert.Equal("Map", Application.loadedLevelName);
        Play.Do("click -450 250", "send MapManager PlaySelectedLevel", "wait 0.2", "send Briefing Close", "wait 1.5");
        Play.SkipDialogs();
        FinishLevel1(2);
        Assert.Equal("Your time: 0:21", Play.Text("text_your_time"));
        Assert.Equal("Best time: 0:15", Play.Text("text_best_time"));
        Assert.Equal("medal_silver", Play.Get<tk2dSprite>("medal").CurrentSpriteName);
        Assert.Equal(prefs, File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt")));
        Assert.Empty(Play.Errors());
    }

    /// <summary>From level55 the final window's next scene is the one after it in the build order.</summary>
    [Fact]
    public void NextSceneAfterLevel55IsMainScreen()
    {
        Play.Boot();
        Play.Do("load level55");
        Play.Get<BriefingWindow>("BriefingFinal").NextScene();
        Assert.Equal("MainScreen", Application.loadedLevelName);
    }
}
