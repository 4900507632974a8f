using UnityEngine;

/// <summary>
/// What the game knows of an object that the player acts on: its description, whether it is
/// locked, its construction type and its actions.
/// </summary>
public class BaseBehaviour : MonoBehaviour
{
    public enum ActionStatus { NORMAL, DISABLED }

    public string description;
    public ActionStatus Status = ActionStatus.NORMAL;
    public bool useDefaultAct;
    public BuildingManager.ConstructionType contructionType;
    public BaseAction[] actions = new BaseAction[0];
    public int defaultActIdx;

    public bool IsObjectLocked()
    {
        return Status == ActionStatus.DISABLED;
    }

    public static BaseBehaviour GetBaseBehaviour(GameObject go)
    {
        if (go == null)
        {
            return null;
        }

        return go.GetComponent<BaseBehaviour>();
    }
}
