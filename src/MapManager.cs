/*
 * Builds the level map from the current profile's saved results. Awake publishes the singleton.
 * Start then loads the "open whole map" setting, creates a flag marker far off screen, turns off
 * briefings and pause, and calls InitMarkersFromPlayerSavings. That method walks the MapMarker
 * children of "Path": it activates completed levels with their medal animation and hides the
 * others. It writes each marker and its active state into ConfigManager.Markers, which ShowFlag
 * and PlaySelectedLevel later read. It then unlocks the level after the highest completed one,
 * shown in green, and places the flag on it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class MapManager : MonoBehaviour
{
    #region enums and structs

    public enum MarkerColor { RED, GREEN, BLUE, YELLOW, INACTIVE, GOLD, SILVER, BRONZE }
    /// <summary>
    /// This is the key used to unlock the first level when no level has been completed.
    /// </summary>
    private const string Level1 = "Marker1";

    #endregion enums and structs

    #region fields

    GameObject _marker = null;
    private static MapManager _instance = null;
    private MapMarker _currentMarker = null;
    
    private bool _isOpenWholeMap = false;

    private Profile _currentProfile;
    private ProfileSystem _profileSystem;

    GameObject _path;

    #endregion fields

    void Awake()
    {
        _instance = this;
        Managers.Init();
    }

	void Start ()
    {
        _isOpenWholeMap = ConfigManager.GetInstance().GetBool ("game.map.open");

        _path = GameObject.Find("Path");

        _marker = (GameObject)Instantiate(Init.MapMarkerPrefab);
        // The flag is created far away on z so that it is out of view until ShowFlag moves it.
        _marker.transform.position = new Vector3(0, 0, -100000);

        BriefingManager.GetInstance().MakeBriefingsActive(false);
        PauseManager.GetInstance().MakePauseManagerActive(false);

        _profileSystem = ProfileSystem.GetInstance();
        _currentProfile = _profileSystem.GetCurrentProfile();

        InitMarkersFromPlayerSavings();
    }

    void InitMarkersFromPlayerSavings()
    {
        string nameLastSuccessedLevel = string.Empty;
        int orderLastSuccessedLevel = 0;
        int numberCompletedLevels = 0;
        int number;

        // Only direct children of "Path" that carry a MapMarker are treated as levels.
        foreach (Transform markerTransform in _path.transform)
        {
            MapMarker mapMarker = markerTransform.GetComponent<MapMarker>();

            if (mapMarker == null)
            {
                continue;
            }

            bool isLevelCompleted = IsLevelCompleted(mapMarker);

            if (isLevelCompleted)
            {
                numberCompletedLevels++;
                // GetNumber uses the dictionary indexer, so a completed marker whose SceneName is
                // not a key in ConfigManager.Markers throws here.
                number = GetNumber(mapMarker.SceneName);

                // The completed level with the highest Order wins, whatever order the children are
                // listed in.
                if (number > orderLastSuccessedLevel)
                {
                    nameLastSuccessedLevel = mapMarker.SceneName;
                    orderLastSuccessedLevel = number;
                }

                mapMarker.gameObject.SetActiveRecursively(true);
                markerTransform.GetComponent<tk2dAnimatedSprite>().Play(GetMarkerColor(mapMarker));
            }
            else
            {
                mapMarker.gameObject.SetActiveRecursively(false);
            }

            ConfigManager.LevelInfo levelInfo;
            // TryGetValue is used here, so a marker without configuration is skipped instead of
            // throwing.
            ConfigManager.Markers.TryGetValue(mapMarker.SceneName, out levelInfo);

            if (levelInfo != null)
            {
                levelInfo.Marker = mapMarker;
                levelInfo.IsActive = isLevelCompleted;
            }
        }

        if (numberCompletedLevels < 1)
        {
            MapMarker firstLevelMapMarker = ConfigManager.Markers[Level1].Marker;
            firstLevelMapMarker.gameObject.SetActiveRecursively(true);
            ConfigManager.Markers[Level1].IsActive = true;
            firstLevelMapMarker.GetComponent<tk2dAnimatedSprite>().Play(GetMarkerAnimationName(MarkerColor.GREEN));
            _currentMarker = firstLevelMapMarker;
        }
        else
        {
            int nextMarkerOrder = ConfigManager.Markers[nameLastSuccessedLevel].Order + 1;
            // An order above 55 wraps back to 1. For example, if the last completed order is 12,
            // key "Marker13" is unlocked; if it is 55, "Marker1" is unlocked.
            nextMarkerOrder = nextMarkerOrder > 55 ? 1 : nextMarkerOrder;

            string nextMarkerKey = "Marker" + nextMarkerOrder;

            try
            {
                MapMarker nextLevelMapMarker = ConfigManager.Markers[nextMarkerKey].Marker;
                nextLevelMapMarker.gameObject.SetActiveRecursively(true);
                ConfigManager.Markers[nextMarkerKey].IsActive = true;
                nextLevelMapMarker.GetComponent<tk2dAnimatedSprite>().Play(GetMarkerAnimationName(MarkerColor.GREEN));
                _currentMarker = nextLevelMapMarker;
            }
            catch (KeyNotFoundException)
            {
                // If the key is missing, _currentMarker keeps its earlier value, which is null on
                // the first run, and ShowFlag then ignores it.
                Logger.Log(
                    "MapManager.InitMarkersFromPlayerPrefs()[100] generate exception: " + 
                    "Next Marker Key not found in dictionary \"_markrs\". " + 
                    "Key vavue:" + nextMarkerKey);
            }
        }

        ShowFlag(_currentMarker);
    }

    int GetNumber (string marker)
    {
        return ConfigManager.Markers[marker].Order;
    }

    /// <summary>
    /// With no saved record the marker is bronze. Otherwise the best time is graded against the
    /// level's gold and silver times, so a best time of 50 with a gold time of 60 gives
    /// "gold_marker".
    /// </summary>
    string GetMarkerColor(MapMarker mapMarker)
    {
        LevelInfo levelInfo = _profileSystem.GetSavedLevelInfo(_currentProfile.Name, 
                                                               ConfigManager.GetLevelInfo(mapMarker).Name);
        if (levelInfo == null)
        {
            return GetMarkerAnimationName (MarkerColor.BRONZE);
        }

        LevelConfig levelConfig = ConfigManager.GetInstance().GetLevel(ConfigManager.GetLevelInfo(mapMarker).Name);

        float bestTime = levelInfo.BestTime;

        MarkerHint.MedalType attainedMedal = MarkerHint.SelectMedal(bestTime, levelConfig.GoldTime, levelConfig.SilverTime);
                
        if (attainedMedal == MarkerHint.MedalType.SILVER)
        {
            return GetMarkerAnimationName (MarkerColor.SILVER);
        }

        if (attainedMedal == MarkerHint.MedalType.GOLD)
        {
            return GetMarkerAnimationName (MarkerColor.GOLD);
        }
        
        return GetMarkerAnimationName (MarkerColor.BRONZE);
    }

    #region public methods

    public bool IsLevelCompleted (MapMarker mapMarker)
    {
        if (_isOpenWholeMap)
        {
            return true;
        }

        LevelInfo levelInfo = _profileSystem.GetSavedLevelInfo(_currentProfile.Name, ConfigManager.GetLevelInfo(mapMarker).Name);

        // A best time of -1 counts as not completed, just as a missing record does.
        return levelInfo == null || levelInfo.BestTime == -1f  ? false : true;
    }

    public void ShowFlag(MapMarker m)
    {
        if (m == null)
        {
            return;
        }

        // Markers not flagged active by InitMarkersFromPlayerSavings cannot take the flag, so
        // locked levels cannot be selected.
        if (!ConfigManager.Markers[m.SceneName].IsActive)
        {
            return;
        }
        
		HideFlag ();
		
		_currentMarker = m;
		Vector3 markerPos = m.gameObject.transform.position;
		// The flag sits 30 units above the marker and 10 units lower on z.
		Vector3 newPos = new Vector3 (markerPos.x, markerPos.y + 30, markerPos.z - 10);

		_marker.transform.position = newPos;
		_marker.SetActiveRecursively(true);
    }

    public void HideFlag()
    {
		_marker.SetActiveRecursively(false);
    }

    public void PlaySelectedLevel()
    {
		if(_currentMarker == null || string.IsNullOrEmpty(_currentMarker.SceneName)) {
			return;
		}

        ConfigManager.LevelInfo levelInfo;
        ConfigManager.Markers.TryGetValue(_currentMarker.SceneName, out levelInfo);

        if (levelInfo != null)
        {
            // When the level has a comics scene, that scene is loaded in place of the level
            // itself.
            Preloader.GetInstance().LoadLevel(string.IsNullOrEmpty(levelInfo.Comics) ? levelInfo.Name : levelInfo.Comics);
        }
	}

    #endregion public methods

    #region dialog events

    public void ShowMainMenu()
    {
        Preloader.GetInstance().LoadLevel("MainScreen");
    }

    #endregion dialog events

    public static MapManager GetInstance()
    {
        return _instance;
    }

    #region private methods

    static string GetMarkerAnimationName(MarkerColor markerColor)
    {
        switch (markerColor)
        {
            case MarkerColor.BLUE:
                return "blue_marker";

            case MarkerColor.GREEN:
                return "green_marker";

            case MarkerColor.RED:
                return "red_marker";

            case MarkerColor.YELLOW:
                return "yellow_marker";

            case MarkerColor.INACTIVE:
                return "inactive_marker";

            case MarkerColor.GOLD:
                return "gold_marker";

            case MarkerColor.SILVER:
                return "silver_marker";

            case MarkerColor.BRONZE:
                return "bronze_marker";

            default:
                return String.Empty;
        }
    }
	
	/// <summary>
	/// This toggles the open-map setting and rebuilds every marker, so turning it off hides the
	/// uncompleted levels again.
	/// </summary>
	public void OpenEntireMap() {
		_isOpenWholeMap = !_isOpenWholeMap;
		InitMarkersFromPlayerSavings ();
	}
    #endregion private methods
}
