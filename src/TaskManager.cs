using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The level's goals and clock. Its children are the goal groups, played in name order: only the
/// current group is active, and the next one is switched on when it is done. The clock
/// runs from the briefing's close until the last group is done, and stops while a dialog shows.
/// </summary>
public class TaskManager : MonoBehaviour
{
    #region fields

    private static TaskManager _instance;

    private List<TaskGroup> _taskGroups;
    private float _levelTime;
    private bool _isTimeRunning;
    private bool _isLevelStarted;
    private bool _isLevelFinished;

    #endregion fields

    void Awake()
    {
        _instance = this;
        Managers.Init();
    }

    void Start()
    {
        _taskGroups = new List<TaskGroup>(GetComponentsInChildren<TaskGroup>());
        _taskGroups.Sort(TaskGroup.SortByGameObjectName);
        for (int i = 1; i < _taskGroups.Count; i++)
        {
            _taskGroups[i].gameObject.SetActive(false);
        }
        BriefingManager.GetInstance().MakeBriefingsActive(true);
    }

    /// <summary>
    /// While the clock runs, a completed current group is closed and the next one shown; with none
    /// left the level ends.
    /// </summary>
    void Update()
    {
        if (!_isTimeRunning)
        {
            return;
        }

        _levelTime += Time.deltaTime;

        TaskGroup group = GetCurrentTaskGroup();
        if (group != null && group.IsCompleted())
        {
            _taskGroups.Remove(group);
            group.OnTaskComplete();
            group = GetCurrentTaskGroup();
            if (group != null)
            {
                group.gameObject.SetActive(true);
            }
        }

        if (group == null)
        {
            FinishLevel();
        }
    }

    /// <summary>
    /// Saves the time, keeping the best, and hands the saved record to the final briefing.
    /// </summary>
    private void FinishLevel()
    {
        _isLevelFinished = true;
        StopTime();

        ProfileSystem profiles = ProfileSystem.GetInstance();
        LevelInfo saved = profiles.SaveLevelTime(profiles.GetCurrentProfile().Name, Application.loadedLevelName, _levelTime);

        BriefingManager briefing = BriefingManager.GetInstance();
        briefing.StartCoroutine(briefing.ShowFinalText(saved, _levelTime));
    }

    #region public methods

    public static TaskManager GetInstance()
    {
        return _instance;
    }

    public void StartLevel()
    {
        _levelTime = 0;
        _isLevelStarted = true;
        StartTime();
    }

    public void StopTime()
    {
        _isTimeRunning = false;
    }

    /// <summary>
    /// Resumes the clock of a level that has started and not yet ended.
    /// </summary>
    public void StartTime()
    {
        _isTimeRunning = _isLevelStarted && !_isLevelFinished;
    }

    public float GetLevelTime()
    {
        return _levelTime;
    }

    public TaskGroup GetCurrentTaskGroup()
    {
        return _taskGroups.FirstOrDefault(g => g != null);
    }

    /// <summary>
    /// The current group's goals, localized, a line each; hidden goals are left out.
    /// </summary>
    public string GetTasksAsText()
    {
        TaskGroup group = GetCurrentTaskGroup();
        if (group == null)
        {
            return string.Empty;
        }

        List<TaskAtom> atoms = group.GetComponentsInChildren<TaskAtom>()
            .Where(a => a.gameObject != group.gameObject && !a.isHide).ToList();
        atoms.Sort(TaskGroup.SortByGameObjectName);

        return string.Join("\n", atoms.Select(a => LocalizationManager.GetInstance().Get(a.Description)).ToArray());
    }

    #endregion public methods
}
