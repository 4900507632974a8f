using Xunit;

public class SmokeTests
{
    [Fact]
    public void MapShows()
    {
        Play.Boot();
        Assert.Equal("Map", UnityEngine.Application.loadedLevelName);
        Assert.Empty(Play.Errors());
    }
}
