using UnityEngine;

/// <summary>
/// The level's paths: its WayPoint children and the objects that stand on them.
/// </summary>
public class PathManager : MonoBehaviour
{
    private static PathManager _instance;

    void Awake()
    {
        _instance = this;
    }

    public static PathManager GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// The way point holding the object, or null.
    /// </summary>
    public WayPoint FindGameObjectWayPoint(GameObject go)
    {
        foreach (WayPoint wayPoint in GetComponentsInChildren<WayPoint>())
        {
            if (go != null && wayPoint.attachedObjects.Contains(go))
            {
                return wayPoint;
            }
        }

        return null;
    }
}
