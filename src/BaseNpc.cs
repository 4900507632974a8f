using UnityEngine;

/// <summary>
/// A character the hero talks to. A click starts the conversation of its first task not yet
/// completed, and runs that task.
/// </summary>
public class BaseNpc : MonoBehaviour
{
    private const string HeroName = "Hero";

    public string portretSprite;
    public TaskNpc[] tasks = new TaskNpc[0];

    public TaskNpc GetActiveTask()
    {
        foreach (TaskNpc task in tasks)
        {
            if (task != null && !task.IsCompleted())
            {
                return task;
            }
        }

        return null;
    }

    void OnPointerDown()
    {
        TaskNpc task = GetActiveTask();
        DialogManager.GetInstance().Dialog(GameObject.Find(HeroName), gameObject);
        if (task != null)
        {
            task.Do();
        }
    }
}
