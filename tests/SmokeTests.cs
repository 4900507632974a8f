using UnityEngine;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void LevelPlays()
    {
        Play.Level1();
        Assert.Equal("level1", Application.loadedLevelName);
        foreach (string npc in new[] { "Farmer", "Gnome", "Elder" }) Play.TalkTo(npc);
        Play.Do("wait 4");
        Play.SkipDialogs();
        Assert.Null(GameObject.Find("Group1"));
        Assert.Empty(Play.Errors());
    }
}
