using UnityEngine;

/// <summary>
/// Starts the game from the Boot scene: it links the fonts, then shows the map. It is kept across
/// scenes and loads each next one.
/// </summary>
public class Preloader : MonoBehaviour
{
    private const string MapScene = "Map";

    private static Preloader _instance;

    void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        new FontLoader().Load();
        ShowMap();
    }

    public static Preloader GetInstance()
    {
        return _instance;
    }

    public void LoadLevel(string name)
    {
        Application.LoadLevel(name);
    }

    public void LoadLevel(int index)
    {
        Application.LoadLevel(index);
    }

    public void ShowMap()
    {
        LoadLevel(MapScene);
    }
}
