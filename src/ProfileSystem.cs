using UnityEngine;

/// <summary>
/// Profiles and their level records, kept in PlayerPrefs. A first run makes the default profile
/// current.
/// </summary>
public class ProfileSystem
{
    private const string DefaultProfileName = "Player";
    private const string CurrentProfileKey = "profile.current";
    private const string VolumeKey = ".volume";
    private const string BestTimeKey = ".best";

    private static ProfileSystem _instance;

    public static ProfileSystem GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ProfileSystem();
        }

        return _instance;
    }

    /// <summary>
    /// The profile named as current; on a first run that is the default profile, made current here.
    /// </summary>
    public Profile GetCurrentProfile()
    {
        if (!PlayerPrefs.HasKey(CurrentProfileKey))
        {
            PlayerPrefs.SetString(CurrentProfileKey, DefaultProfileName);
        }

        string name = PlayerPrefs.GetString(CurrentProfileKey, DefaultProfileName);
        return new Profile { Name = name, SoundVolume = PlayerPrefs.GetFloat(name + VolumeKey, 1f) };
    }

    /// <summary>
    /// Every run has a current profile, the default one until another is chosen.
    /// </summary>
    public Profile GetCurrentOrDefaultProfile()
    {
        return GetCurrentProfile();
    }

    /// <summary>
    /// Null when nothing is saved for the level under that profile.
    /// </summary>
    public LevelInfo GetSavedLevelInfo(string profileName, string levelName)
    {
        string key = profileName + "." + levelName + BestTimeKey;
        if (!PlayerPrefs.HasKey(key))
        {
            return null;
        }

        return new LevelInfo { BestTime = PlayerPrefs.GetFloat(key, -1f) };
    }

    /// <summary>
    /// Saves a completed level's time where it beats the saved one, and returns the record as saved.
    /// </summary>
    public LevelInfo SaveLevelTime(string profileName, string levelName, float time)
    {
        LevelInfo saved = GetSavedLevelInfo(profileName, levelName);
        if (saved == null || saved.BestTime == -1f || time < saved.BestTime)
        {
            PlayerPrefs.SetFloat(profileName + "." + levelName + BestTimeKey, time);
        }

        return GetSavedLevelInfo(profileName, levelName);
    }
}
