using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 10: NPC dialogs and monologs, their queue, pointers, taps and the paused clock.</summary>
public class DialogTests
{
    /// <summary>The bubbles showing: "text side portrait" each, side L or R.</summary>
    private static string[] Bubbles()
    {
        return Object.FindObjectsOfType(typeof(DialogItem)).Cast<DialogItem>().Select(d =>
            d.transform.FindChild("text_background").FindChild("text").GetComponent<tk2dTextMesh>().text.Replace("\n", " ")
            + (d.transform.position.x < 0 && d.transform.localScale.x > 0 ? " L " : d.transform.position.x > 0 && d.transform.localScale.x < 0 ? " R " : " ? ")
            + d.transform.FindChild("character").GetComponent<tk2dSprite>().CurrentSpriteName).ToArray();
    }

    private static void Tap()
    {
        Vector3 at = ((DialogItem)Object.FindObjectsOfType(typeof(DialogItem)).First()).transform.position;
        Play.Do(Play.Click(at.x, at.y));
    }

    private static float Clock()
    {
        return TaskManager.GetInstance().GetLevelTime();
    }

    /// <summary>A talk: NPC first on the left, then a tap shows the hero on the right; the clock stops meanwhile.</summary>
    [Fact]
    public void NpcTalkInterleavesAndPausesClock()
    {
        Play.Level1();
        Play.Do("click -400 80");
        Assert.Equal(new[] { "The field behind the hill lies fallow. Will you open it for us? L farmer" }, Bubbles());
        float stopped = Clock();
        Play.Do("wait 1");
        Assert.Equal(stopped, Clock());
        Tap();
        Assert.Equal(new[] { "We will plough it today. R hero_icon" }, Bubbles());
        Tap();
        Assert.Empty(Bubbles());
        Assert.False(DialogManager.GetInstance().IsStillTalking());
        Play.Do("wait 1");
        Assert.True(Clock() > stopped + 0.9f);
        Assert.Empty(Play.Errors());
    }

    /// <summary>A talk or monolog asked for while one shows waits its turn, in order.</summary>
    [Fact]
    public void TalksWhileTalkingAreQueued()
    {
        Play.Level1();
        Play.Do("click -400 80", "send Gnome OnPointerDown");
        DialogManager.GetInstance().Monolog("gerald_1", "level1.text.end");
        Assert.Equal(new[] { "The field behind the hill lies fallow. Will you open it for us? L farmer" }, Bubbles());
        string[] lines = { "We will plough it today.", "The mine has been closed since the flood.", "My workers will repair it.", "Well done! The valley is free again." };
        foreach (string line in lines)
        {
            Tap();
            Assert.StartsWith(line, Assert.Single(Bubbles()));
        }
        Tap();
        Assert.False(DialogManager.GetInstance().IsStillTalking());
    }

    /// <summary>With hero first, the hero speaks first and stands on the left; an NPC's next talk is its first open task; none left, no talk.</summary>
    [Fact]
    public void SpeakerOrderAndActiveTask()
    {
        Play.Level1();
        Play.Find("Group1").transform.FindChild("Goal2").GetComponent<TaskNpc>().isNpcTalkFirst = false;
        Play.Do("click -250 180");
        Assert.Equal(new[] { "My workers will repair it. L hero_icon" }, Bubbles());
        Tap();
        Assert.Equal(new[] { "The mine has been closed since the flood. R gnome" }, Bubbles());
        Play.SkipDialogs();
        Play.TalkTo("Farmer");
        Play.Do("click -400 80");
        Assert.StartsWith("I pay ten gold for five logs. L farmer", Assert.Single(Bubbles()));
        Play.SkipDialogs();
        Play.TalkTo("Elder");
        Play.SkipDialogs();
        Play.Do("click -100 180");
        Assert.Empty(Bubbles());
        Assert.False(DialogManager.GetInstance().IsStillTalking());
    }

    /// <summary>A monolog's pointers appear over its objects only once it closes; TestObject on one of them removes them.</summary>
    [Fact]
    public void MonologPointersShowAfterItCloses()
    {
        Play.Level1();
        GameObject farmer = Play.Find("Farmer"), gnome = Play.Find("Gnome");
        DialogManager.GetInstance().Monolog("gerald_1", "level1.text.start", new[] { farmer, gnome });
        Play.Do("wait 0.1");
        Assert.Null(Play.Find("Arrow(Clone)"));
        Tap();
        Vector3[] arrows = Object.FindObjectsOfType(typeof(tk2dSprite)).Cast<tk2dSprite>()
            .Where(s => s.gameObject.name == "Arrow(Clone)").Select(s => s.transform.position).ToArray();
        Assert.Equal(new[] { new Vector3(-400, 160, -70), new Vector3(-250, 260, -70) }, arrows);
        Assert.False(DialogManager.GetInstance().TestObject(Play.Find("Elder")));
        Assert.NotNull(Play.Find("Arrow(Clone)"));
        Assert.True(DialogManager.GetInstance().TestObject(gnome));
        Assert.Null(Play.Find("Arrow(Clone)"));
        Assert.True(DialogManager.GetInstance().TestObject(Play.Find("Elder")));
    }
}
