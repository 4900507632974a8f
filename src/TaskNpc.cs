using UnityEngine;

/// <summary>
/// A goal met by talking to an NPC: the lines of the conversation, and what the talk does. The base
/// Do completes the goal; each quest overrides it.
/// </summary>
public class TaskNpc : TaskAtom
{
    public string[] npcTexts = new string[0];
    public string[] heroTexts = new string[0];
    public string rightPortret;
    public bool isNpcTalkFirst;
    /// <summary>
    /// Where set, this goal waits until that one is completed.
    /// </summary>
    public TaskAtom dependentTask;

    private bool _isCompleted;

    public virtual void Do()
    {
        CompleteTask(this);
    }

    /// <summary>
    /// A completed goal leaves the scene, so a dependent task that is gone counts as completed.
    /// </summary>
    public bool IsDependentTaskComplete()
    {
        return dependentTask == null || dependentTask.IsCompleted();
    }

    public void CompleteTask(TaskNpc task)
    {
        task._isCompleted = true;
    }

    public override bool IsCompleted()
    {
        return _isCompleted;
    }
}
