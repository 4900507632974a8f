using UnityEngine;

/// <summary>
/// The pause menu's manager. It sits on the Managers object, so it is awake before the briefing
/// windows that switch it off while they show; the map keeps it off.
/// </summary>
public class PauseManager : MonoBehaviour
{
    private static PauseManager _instance;

    void Awake()
    {
        _instance = this;
    }

    public static PauseManager GetInstance()
    {
        return _instance;
    }

    public void MakePauseManagerActive(bool flag)
    {
        enabled = flag;
    }
}
