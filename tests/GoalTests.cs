using UnityEngine;
using Xunit;

/// <summary>Job 11: the goal groups, their layout, completion and the level's end (the save: BriefingTests).</summary>
public class GoalTests
{
    private static Transform Goal(string group, string goal)
    {
        return Play.Find(group).transform.FindChild(goal);
    }

    /// <summary>The scaled width of a goal's text.</summary>
    private static float Width(Transform goal)
    {
        float w, h;
        tk2dTextMesh text = goal.GetComponent<tk2dTextMesh>();
        text.CalcSize(out w, out h);
        return w * text.scale.x;
    }

    /// <summary>A talk completes its goal: the state mark shows, the Recipient is told (the Elder speaks); when all are done the group goes.</summary>
    [Fact]
    public void GoalsCompleteAndGroupIsRemoved()
    {
        Play.Level1();
        Play.TalkTo("Farmer");
        tk2dAnimatedSprite state = Goal("Group1", "Goal1").FindChild("state").GetComponent<tk2dAnimatedSprite>();
        Assert.Equal("states", state.CurrentClip);
        Assert.Equal(1, state.CurrentFrame);
        Assert.Null(Goal("Group1", "Goal2").FindChild("state").GetComponent<tk2dAnimatedSprite>().CurrentClip);
        Play.TalkTo("Gnome");
        Play.Do("click -100 180", "click -250 200", "click 250 200");
        DialogItem bubble = (DialogItem)Object.FindObjectOfType(typeof(DialogItem));
        Assert.StartsWith("You have brought the powder.", bubble.GetComponentInChildren<tk2dTextMesh>().text.Replace("\n", " "));
        Play.SkipDialogs();
        Assert.Null(Play.Find("Group1"));
        Assert.Equal("Group2", TaskManager.GetInstance().GetCurrentTaskGroup().name);
        Assert.Equal("Trade wood for gold\nPay the monk\nFree the ogre", TaskManager.GetInstance().GetTasksAsText());
        Assert.Empty(Play.Errors());
    }

    /// <summary>Goal texts sit at y -390: three at -440, centred and right-aligned at 460 (shrunk to 280); one centred. Later groups stay off, each laid out when its turn comes.</summary>
    [Fact]
    public void GoalTextsAreLaidOut()
    {
        Play.Level1();
        Transform first = Goal("Group1", "Goal1"), second = Goal("Group1", "Goal2"), third = Goal("Group1", "Goal3");
        Assert.Equal(new Vector3(-440, -390, -60), first.position);
        Assert.Equal(-Width(second) / 2, second.position.x);
        Assert.Equal(280, Width(third), 3);
        Assert.Equal(180, third.position.x, 3);
        Assert.Equal(-390, third.position.y);
        foreach (string later in new[] { "Group2", "Group3", "Group4" }) Assert.False(Play.Find(later).activeInHierarchy, later);
        Play.Groups(3, 0);
        Transform alone = Goal("Group4", "Goal1");
        Assert.Equal(new Vector3(-Width(alone) / 2, -390, -60), alone.position);
    }

    /// <summary>When a goal is done and gone, the two left slide to either side of 50 from the centre.</summary>
    [Fact]
    public void TwoGoalsLeftSlideApart()
    {
        Play.Level1();
        Play.TalkTo("Farmer");
        Play.Do("wait 4");
        Assert.Null(Goal("Group1", "Goal1"));
        Transform left = Goal("Group1", "Goal2"), right = Goal("Group1", "Goal3");
        Assert.InRange(left.position.x + Width(left) + 20, -60, -40);
        Assert.InRange(right.position.x, 40, 60);
    }

    /// <summary>GetTasksAsText leaves hidden goals out.</summary>
    [Fact]
    public void HiddenGoalsAreNotListed()
    {
        Play.Level1();
        Goal("Group1", "Goal2").GetComponent<TaskAtom>().isHide = true;
        Assert.Equal("Open the field\nBring the powder to the elder", TaskManager.GetInstance().GetTasksAsText());
    }
}
