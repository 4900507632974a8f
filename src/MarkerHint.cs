/*
 * On start, looks up this marker's saved best time and grades it with a medal. It then adds a
 * BaseBehaviour whose description is the scene name with its order, plus a ResourceHint.
 * SelectMedal is also used by MapManager to pick marker animations.
 */
using UnityEngine;

public class MarkerHint : MonoBehaviour
{
    public enum MedalType { GOLD, SILVER, BRONZE, NONE }

    MapMarker _marker;

    [HideInInspector] public float bestTime = 0;
    [HideInInspector] public MedalType medal = MedalType.GOLD;

    void Start ()
    {
        _marker = GetComponent<MapMarker>();
        ConfigManager.LevelInfo levelInfo = ConfigManager.GetLevelInfo(_marker);
        string levelName = levelInfo == null ? string.Empty : levelInfo.Name;
        LevelInfo info = ProfileSystem.GetInstance().GetSavedLevelInfo(ProfileSystem.GetInstance().GetCurrentProfile().Name, levelName);

        // A best time of -1 means no result is recorded, and the marker then gets no medal.
        bestTime = info == null ? -1 : info.BestTime;
        if (bestTime == -1)
        {
            medal = MedalType.NONE;
        }
        else
        {
            LevelConfig levelConfig = ConfigManager.GetInstance().GetLevel(levelName);

            if (levelConfig != null)
            {
                medal = SelectMedal(bestTime, levelConfig.GoldTime, levelConfig.SilverTime);
            }
            else
            {
                medal = MedalType.NONE;
                // Without a level config no grading is possible, so the medal is NONE and an error
                // is logged.
                Logger.LogError("Exception in MarkerHint.Start[40]: Config manager is missing! Medal type do not set!");
            }
        }

        BaseBehaviour baseBeh = gameObject.AddComponent<BaseBehaviour>();
        baseBeh.description = ConfigManager.GetScneneNameWithOrder(_marker);
        gameObject.AddComponent<ResourceHint>();
    }
    
    /// <summary>
    /// The comparisons are strict. With gold 60 and silver 90, a time of 59 is GOLD, 60 is SILVER,
    /// and 90 is BRONZE.
    /// </summary>
    public static MedalType SelectMedal(float curTime, float goldTime, float silverTime)
    {
        if (curTime < goldTime)
        {
            return MedalType.GOLD;
        }

        if (curTime < silverTime)
        {
            return MedalType.SILVER;
        }

        return MedalType.BRONZE;
    }
}
