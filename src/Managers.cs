using UnityEngine;

/// <summary>
/// Managers - main script, which init all ingame services
/// Call Managers::Init() to create this instance and save it
/// during the whole game lifetime
/// </summary>
public class Managers : MonoBehaviour
{
    //main class singleton
    private static Managers _instance;

    //managers objects
    private static GameObject _screenManager;
    private static GameObject _storyManager;
    private static GameObject _audioManager;

    private void Awake()
    {
    }


    private void Start()
    {
        InitPosition();
    }

    //init all managers
    public static void Init()
    {
        // Repeat calls return at once, so GetInstance can call this on every access.
        if (_instance != null)
        {
            return; // instance already exists
        }
        _instance = (Managers)FindObjectOfType(typeof(Managers));

        // The manager objects below are looked up by name only when the prefab is created here; if
        // an existing Managers is found, these fields keep whatever they held before.
        if (_instance == null)
        {
            // create instance
            _instance = ((GameObject)Instantiate(Resources.Load("Managers"))).GetComponent<Managers>();
            //main objects of managers
            _screenManager = GameObject.Find("ScreenManager");
            _storyManager = GameObject.Find("StoryManagers");
            _audioManager = GameObject.Find("AudioManager");

            InitPosition();

            //warn: this method cant found any elements under this object after "Instantiate"
            //so, we did original Instantiate("Managers") method to reach this goal
            DontDestroyOnLoad(_instance);

            Logger.Log("= Managers Created =");
        }
        else
        {
            // A found instance refreshes audio settings from the current profile instead of being
            // created.
            if (AudioManager.GetInstance() != null)
                AudioManager.GetInstance().UpdateSettings(ProfileSystem.GetInstance().GetCurrentOrDefaultProfile());

            Logger.Log("= Managers been found =");
        }
    }

    //move managers to z = -1, -98 (screen manager) or -92 (story manager)
    private static void InitPosition()
    {
        // The manager is placed at z -1, the screen manager at -98 and the story manager at -92;
        // all of these are below -82, the lowest layer in Init.
        Vector3 tempVec = _instance.gameObject.transform.position;
        tempVec.x = 0;
        tempVec.y = 0;
        tempVec.z = -1;
        _instance.gameObject.transform.position = tempVec;

        if (_screenManager != null)
        {
            tempVec = _screenManager.gameObject.transform.position;
            tempVec.x = 0;
            tempVec.y = 0;
            tempVec.z = -98;

            _screenManager.gameObject.transform.position = tempVec;
        }

        if (_storyManager != null)
        {
            tempVec = _storyManager.transform.position;
            tempVec.x = 0;
            tempVec.y = 0;
            tempVec.z = -92;

            _storyManager.transform.localPosition = tempVec;
        }

    }

    // main manager class
    public static Managers GetInstance()
    {
        // Calling Init first means the first access creates or finds the managers.
        Init();
        return _instance;
    }


    //=========
    //Audio
    //=========
    public void SetActiveAudioManager(bool state)
    {
        if (_audioManager == null)
        {
            Logger.Log("== AUDIO MANAGER IS NULL ==");
            return;
        }

        _audioManager.SetActiveRecursively(state);
    }
}
