/// <summary>
/// The saved record of one level. BestTime is -1 while the level is not completed.
/// </summary>
public class LevelInfo
{
    public float BestTime = -1f;
}
