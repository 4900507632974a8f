using UnityEngine;

/// <summary>
/// The level's action menu. At the level's end it gives the sprite of the medal that the level
/// time earns.
/// </summary>
public class ActionMenu : MonoBehaviour
{
    private const string MedalSpritePrefix = "medal_";

    private static ActionMenu _instance;

    void Awake()
    {
        _instance = this;
    }

    public static ActionMenu GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// The sprite id of "medal_gold", "medal_silver" or "medal_bronze", by the level time against
    /// the level's gold and silver times; a level without config earns bronze.
    /// </summary>
    public int GetMedal()
    {
        LevelConfig level = ConfigManager.GetInstance().GetLevel(Application.loadedLevelName) ?? new LevelConfig();
        MarkerHint.MedalType medal = MarkerHint.SelectMedal(TaskManager.GetInstance().GetLevelTime(), level.GoldTime, level.SilverTime);
        return GetComponent<tk2dSprite>().GetSpriteIdByName(MedalSpritePrefix + medal.ToString().ToLower());
    }
}
