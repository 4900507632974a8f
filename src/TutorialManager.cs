using UnityEngine;

/// <summary>
/// The tutorial's manager. Tutorial scenes are not part of this code, so no level holds one and
/// GetInstance gives null.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    private static TutorialManager _instance;

    void Awake()
    {
        _instance = this;
    }

    public static TutorialManager GetInstance()
    {
        return _instance;
    }
}
