/*
 * A clickable level marker on the map that moves the map's flag to itself when pressed.
 */
using UnityEngine;

public class MapMarker : MonoBehaviour
{
    public string SceneName;

    public MapManager.MarkerColor markerColor;

    void Awake()
    {
        // Any SceneName set in the inspector is replaced by the object's name, which is then used
        // as the key into ConfigManager.Markers.
        SceneName = gameObject.name;
    }

    void Start()
    {
    }

    void OnPointerDown()
    {
        MapManager.GetInstance().ShowFlag(this);
    }
}
