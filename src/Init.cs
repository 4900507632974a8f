/*
 * Loads the game's shared assets once at startup and exposes them through static members that
 * other code reads after this component has woken. Awake keeps the host object across scene loads,
 * fills the prefab fields from Resources, then calls Initialize to rebuild three lookup tables and
 * set up the Windows cursor. Each table is cleared before it is filled, so Initialize can run
 * again without duplicate-key errors from Dictionary.Add. The button helpers lazily create one
 * off-screen copy of the button prefab and cache its text mesh and audio source from that copy.
 */
using System.Collections.Generic;
using UnityEngine;

//===================================================================
// LOAD AND INIT ASSEST (PREFABS) ON GAME START 
// 
//**
//** PUT IN Resources !!!
//**
//===================================================================

public class Init : MonoBehaviour
{
    /// <summary>
    /// Like the other Object fields below, this stays null until LoadPrefabs runs in Awake.
    /// Resources.Load returns null for a path it cannot find, so a wrong path leaves the field null
    /// without any error here.
    /// </summary>
    public static Object HeroPrefab; //heros

    // give other objects z pos just to make the image on top
    // init offset in 1 taking into account free space to avoid future z-fighting problem
    public const int HintZLayer = -82;
    public const int ProgressBarZLayer = -70;
    public const int TutorialPointerZLayer = -70;
    public const int IconButtonZLayer = -70;
    public const int IncomeTextZPosition = -71;

    /// <summary>
    /// Holds plain names with no folder, unlike the paths in EmmitTypes. Only the types added in
    /// InitResourceIcons are present. IRON and ARMOR, for example, are missing, so the indexer
    /// throws KeyNotFoundException for them and TryGetValue is the safe lookup.
    /// </summary>
    public static Dictionary<ResourceManager.ResourceType, string> ResourceIcons = new Dictionary<ResourceManager.ResourceType, string>();
    /// <summary>
    /// Holds Resources paths as strings, and callers load them later. Its key set differs from
    /// ResourceIcons: it has IRON and ARMOR but no WORKER, HERO, TIME or SOLDIER.
    /// </summary>
    public static Dictionary<ResourceManager.ResourceType, string> EmmitTypes = new Dictionary<ResourceManager.ResourceType, string>();

    /// <summary>
    /// Unlike the two string tables, this one holds prefabs that are already loaded.
    /// InitConstructionTypes loads all of them each time Initialize runs.
    /// </summary>
    public static Dictionary<BuildingManager.ConstructionType, GameObject> ConstructionTypes = new Dictionary<BuildingManager.ConstructionType, GameObject>();

    //============================
    // CHANGE CURSOR
    //============================
    public static bool InitCustomCursor = false;

    //===========================
    // PREFABS 
    //===========================
    private static bool _initialized;
    public static Object WorkerPrefab; //worker 
    public static Object HintIconPrefab; //for hints
    public static Object HintIconMarkerPrefab; //for building knight
    public static Object HintLinePrefab; //for hints
    public static Object HintPrefab; //for hints
    public static Object KnightPrefab; //knight
    public static Object EnemyBanditPrefab; //EnemyBandit
    public static Object EnemyBearPrefab; //EnemyBear
    public static Object EnemySkeletonPrefab; //EnemySkeleton
    public static Object EnemyGargoylePrefab; //EnemyGargoyle
    public static Object OgrPrefab; //dirty_worker

    public static Object ResourceIconPrefab; //icons
    public static Object IconButtonPrefab; //icons
    public static Object ResourcePrefab; //resources =)
    public static Object ActionMarkerPrefab;
    public static Object GreenProgressBarPrefab;
    public static Object ButtonPrefab; //button
    public static Object MapMarkerPrefab;
    public static Object TailPrefab;
    public static Object SteamPrefab;
    public static Object AtGroundPrefab;
    public static Object MarkerForPathPrefab;
    public static Object PathContainerPrefab;
    public static Object bomb;
    public static Object TutorialArrow;

    /// <summary>
    /// This is a scene instance made from the button prefab, not the prefab asset. It is created on
    /// the first GetPrefabButton call.
    /// </summary>
    private static GameObject _prefabButton;
    /// <summary>
    /// Cached from the _prefabButton instance. It stays null until GetPrefabButtonTextMesh is first
    /// called.
    /// </summary>
    private static tk2dTextMesh _prefabButtonTextMesh;
    /// <summary>
    /// Cached from the root of the _prefabButton instance. It stays null until
    /// GetPrefabButtonAudioSource is first called.
    /// </summary>
    private static AudioSource _prefabButtonAudioSource;

    // start motion
    private void Awake()
    {
        // Keeps the GameObject carrying this component alive when a new scene loads. The static
        // fields it filled keep their values regardless.
        DontDestroyOnLoad(gameObject);

        //load from resources
        LoadPrefabs();

        //Initialize
        Initialize();

        // Logged only after both loading steps have returned, so the message marks the end of
        // startup loading.
        Logger.Log("= Assets initialized =");
    }

    /// <summary>
    /// Public so the tables can be rebuilt outside Awake. Each Init step clears its table before
    /// adding, so a second call replaces entries rather than throwing. InitCursor registers the
    /// cursor again on each call.
    /// </summary>
    public static void Initialize()
    {
        InitResourceIcons();
        InitEmitTypes();
        InitConstructionTypes();
        InitCursor();
    }

    /// <summary>
    /// Applies only to the Windows player and the Windows editor. On every other platform the
    /// cursor calls are skipped and InitCustomCursor keeps whatever value it already had, false by
    /// default.
    /// </summary>
    private static void InitCursor()
    {
        Logger.Log("=== > platform:" + Application.platform + "< ===");
        if (Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            UnityWinUtility.EnableCustomCursor(true);
            // Registers the cursor file under id 1, with a path relative to the working location
            // that UnityWinUtility resolves. This registration comes after custom cursors are
            // enabled on the line above.
            UnityWinUtility.RegistCursor(1, "WinCursor/normal.cur");

            // This method only ever sets the flag to true, so once set it stays set for the rest
            // of the run.
            InitCustomCursor = true;
            Logger.Log("=== > Load windows cursor < ===");
        }
        else
        {
            Logger.Log("=== > Defalt cursor < ===");
            Logger.Log("=== > platform:" + Application.platform + "< ===");
        }
    }


    //============================
    //LOAD PREFABS 
    //============================
    private static void LoadPrefabs()
    {
        // Each path is relative to a Resources folder and has no file extension. A missing asset
        // yields null silently, so errors surface only when a caller uses the field.
        HeroPrefab = Resources.Load("Characters/Main/Hero");
        WorkerPrefab = Resources.Load("Characters/Main/Worker");
        OgrPrefab = Resources.Load("Characters/NPC/Ogr");
        HintPrefab = Resources.Load("Hints/Hint");
        HintIconPrefab = Resources.Load("Hints/HintIcon");
        HintIconMarkerPrefab = Resources.Load("Hints/HintMarkerIcon");
        HintLinePrefab = Resources.Load("Hints/HintLine");
        KnightPrefab = Resources.Load("Characters/NPC/Soldier");
        EnemyBanditPrefab = Resources.Load("Characters/NPC/Bandit");
        EnemyBearPrefab = Resources.Load("Characters/NPC/Bear");
        EnemySkeletonPrefab = Resources.Load("Characters/NPC/Skeleton");
        EnemyGargoylePrefab = Resources.Load("Characters/NPC/Gargoyle");
        ResourceIconPrefab = Resources.Load("UI/Game/Icons/resourceIcon");
        IconButtonPrefab = Resources.Load("UI/Game/Icons/IconButton");
        // Because the path starts with "Resources/", the asset sits in a subfolder named Resources
        // inside a Resources folder.
        ResourcePrefab = Resources.Load("Resources/Icon");
        ActionMarkerPrefab = Resources.Load("UI/Markers/Marker");
        GreenProgressBarPrefab = Resources.Load("UI/Game/ProgressBars/GreenProgress");
        // GetPrefabButton loads this same path again on its own. Because of that, it does not
        // depend on Awake having filled this field.
        ButtonPrefab = Resources.Load("UI/Buttons/Button");
        MapMarkerPrefab = Resources.Load("UI/MainMap/MapMarker");
        // Resources paths must match the asset names exactly as stored, so these strings cannot be
        // respelled without renaming the assets.
        MarkerForPathPrefab = Resources.Load("UI/Markers/PahtPoint");
        PathContainerPrefab = Resources.Load("UI/Markers/PathMarked");
        TailPrefab = Resources.Load("Effects/Tail");
        SteamPrefab = Resources.Load("Effects/Steam");
        AtGroundPrefab = Resources.Load("Effects/AtGround");
        bomb = Resources.Load("Effects/bomb");
        TutorialArrow = Resources.Load("Tutorial/Arrow");
    }

    /// <summary>
    /// Clear comes first because Add throws ArgumentException for a key that is already present.
    /// Without it, a second Initialize call would fail on WOOD.
    /// </summary>
    private static void InitResourceIcons()
    {
        ResourceIcons.Clear();
        ResourceIcons.Add(ResourceManager.ResourceType.WOOD, "wood");
        ResourceIcons.Add(ResourceManager.ResourceType.STONE, "stone");
        ResourceIcons.Add(ResourceManager.ResourceType.FOOD, "food");
        ResourceIcons.Add(ResourceManager.ResourceType.WORKER, "worker_icon");
        ResourceIcons.Add(ResourceManager.ResourceType.MONEY, "gold");
        ResourceIcons.Add(ResourceManager.ResourceType.CRYSTAL, "crystal");
        ResourceIcons.Add(ResourceManager.ResourceType.MAGIC_BALL, "magic_ball");
        ResourceIcons.Add(ResourceManager.ResourceType.HERO, "hero_icon");
        ResourceIcons.Add(ResourceManager.ResourceType.CORN, "bag3");
        ResourceIcons.Add(ResourceManager.ResourceType.OGR, "ogr");
		// ROOM reuses the value of WORKER. Only keys must be unique in a Dictionary, and values
		// may repeat.
		ResourceIcons.Add(ResourceManager.ResourceType.ROOM, "worker_icon");
		ResourceIcons.Add(ResourceManager.ResourceType.TIME, "time");
        ResourceIcons.Add(ResourceManager.ResourceType.SOLDIER, "knight");
    }

    /// <summary>
    /// Stores the path strings only; nothing is loaded from Resources here.
    /// </summary>
    private static void InitEmitTypes()
    {
        EmmitTypes.Clear();
        EmmitTypes.Add(ResourceManager.ResourceType.WOOD, "Resources/Wood");
        EmmitTypes.Add(ResourceManager.ResourceType.STONE, "Resources/Stone");
        EmmitTypes.Add(ResourceManager.ResourceType.FOOD, "Resources/Food");
        EmmitTypes.Add(ResourceManager.ResourceType.MONEY, "Resources/Money");
        EmmitTypes.Add(ResourceManager.ResourceType.CORN, "Resources/CornBag");
        EmmitTypes.Add(ResourceManager.ResourceType.CRYSTAL, "Resources/Crystal");
        EmmitTypes.Add(ResourceManager.ResourceType.IRON, "Resources/Iron");
        EmmitTypes.Add(ResourceManager.ResourceType.ARMOR, "Resources/Armor");
    }

    /// <summary>
    /// Each asset is loaded now and cast to GameObject. A missing path gives null, and the cast
    /// lets null through, so a null value is stored under that key. An asset of another type would
    /// throw InvalidCastException and stop the remaining Adds. The order of Adds does not affect
    /// lookups.
    /// </summary>
    private static void InitConstructionTypes()
    {
        ConstructionTypes.Clear();

        ConstructionTypes.Add(BuildingManager.ConstructionType.HOVEL, (GameObject)Resources.Load("Buildings/Hovel"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.HOVEL_BROKEN, (GameObject)Resources.Load("Buildings/HovelBroken"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.HOTEL, (GameObject)Resources.Load("Buildings/Hotel"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.HOTEL_BROKEN, (GameObject)Resources.Load("Buildings/HotelBroken"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.HOUSE, (GameObject)Resources.Load("Buildings/House1"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.HOUSE_BROKEN, (GameObject)Resources.Load("Buildings/HouseBroken"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.GARDEN, (GameObject)Resources.Load("Buildings/Garden"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.GARDEN_BROKEN, (GameObject)Resources.Load("Buildings/GardenBroken"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.STONE_HOUSE, (GameObject)Resources.Load("Buildings/Stonehouse"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.STONE_HOUSE_BROKEN, (GameObject)Resources.Load("Buildings/StonehouseBroken"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.WOOD_HOUSE, (GameObject)Resources.Load("Buildings/WoodHouse"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.WOOD_HOUSE_BROKEN, (GameObject)Resources.Load("Buildings/WoodHouseBroken"));
        // This is the one building entry loaded from a nested Spots folder rather than straight
        // from Buildings.
        ConstructionTypes.Add(BuildingManager.ConstructionType.SPOT_BUILDS, (GameObject)Resources.Load("Buildings/Spots/BuildingSpot"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.GNOMES_DEVICE, (GameObject)Resources.Load("Buildings/GnomesDevice"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.GNOMES_DEVICE_BROKEN, (GameObject)Resources.Load("Buildings/GnomesDeviceBroken"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.SAWMILL, (GameObject)Resources.Load("Buildings/Sawmill"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.FORESTRY, (GameObject)Resources.Load("Buildings/Forestry"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.WINDMILL, (GameObject)Resources.Load("Buildings/Windmill/Windmill"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.TAVERN, (GameObject)Resources.Load("Buildings/Tavern"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.SANCTUM, (GameObject)Resources.Load("Buildings/Sanctum"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.TOWER, (GameObject)Resources.Load("Buildings/Tower"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.SMITHY, (GameObject)Resources.Load("Buildings/Smithy"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BARRACK, (GameObject)Resources.Load("Buildings/Barrack"));

        // Bridge prefabs come from per-direction folders, numbered from 1 upward within each
        // series: Up, UpRight, UpLeft and Horizontal.
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_1, (GameObject)Resources.Load("Bridges/Up/BridgeUp1"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_2, (GameObject)Resources.Load("Bridges/Up/BridgeUp2"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_3, (GameObject)Resources.Load("Bridges/Up/BridgeUp3"));

        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_1, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight1"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_2, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight2"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_3, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight3"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_4, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight4"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_5, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight5"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_6, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight6"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_7, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight7"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_8, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight8"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_9, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight9"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_10, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight10"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_11, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight11"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_12, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight12"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_13, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight13"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_14, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight14"));

        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_LEFT_1, (GameObject)Resources.Load("Bridges/UpLeft/BridgeUpLeft1"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_LEFT_2, (GameObject)Resources.Load("Bridges/UpLeft/BridgeUpLeft2"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_LEFT_3, (GameObject)Resources.Load("Bridges/UpLeft/BridgeUpLeft3"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_LEFT_4, (GameObject)Resources.Load("Bridges/UpLeft/BridgeUpLeft4"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_LEFT_5, (GameObject)Resources.Load("Bridges/UpLeft/BridgeUpLeft5"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_LEFT_6, (GameObject)Resources.Load("Bridges/UpLeft/BridgeUpLeft6"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_LEFT_7, (GameObject)Resources.Load("Bridges/UpLeft/BridgeUpLeft7"));

        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_1, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal1"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_2, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal2"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_3, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal3"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_4, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal4"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_5, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal5"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_6, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal6"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_7, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal7"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_8, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal8"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_9, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal9"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_10, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal10"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_11, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal11"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_12, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal12"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_13, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal13"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_14, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal14"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_HORIZONTAL_15, (GameObject)Resources.Load("Bridges/Horizontal/BridgeHorizontal15"));

        // These three bridge prefabs sit outside the numbered series, each in its own folder.
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_LEVEL_7, (GameObject)Resources.Load("Bridges/Level7/BridgeLevel7Up"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_LEFT_LEVEL_7, (GameObject)Resources.Load("Bridges/Level7/BridgeLevel7Left"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.ROPE_BRIDGE_LEVEL2, (GameObject)Resources.Load("Bridges/RopeBridge/RopeBridge_norm"));

        // These extend the Up, UpRight and UpLeft series to 4, 15 and 8 items. The keys are new,
        // so Add does not collide with the earlier entries.
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_4, (GameObject)Resources.Load("Bridges/Up/BridgeUp4"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_RIGHT_15, (GameObject)Resources.Load("Bridges/UpRight/BridgeUpRight15"));
        ConstructionTypes.Add(BuildingManager.ConstructionType.BRIDGE_UP_LEFT_8, (GameObject)Resources.Load("Bridges/UpLeft/BridgeUpLeft8"));
    }

    /// <summary>
    /// The first call instantiates the button prefab at (-1000, -1000, 0), far from the origin, and
    /// later calls return that same instance. Unity's overloaded == reports a destroyed object as
    /// null, so if the copy is destroyed, the next call creates a fresh one.
    /// </summary>
    public static GameObject GetPrefabButton()
    {
        if (_prefabButton == null)
        {
            // Instantiate returns an Object, so the cast is what makes it storable as a
            // GameObject.
            _prefabButton = (GameObject)Instantiate(Resources.Load("UI/Buttons/Button"), new Vector3(-1000, -1000, 0),
                Quaternion.identity);
        }

        return _prefabButton;
    }

    /// <summary>
    /// Finds the child named "text" on the shared button copy and caches its tk2dTextMesh. If no
    /// such child exists, FindChild returns null and the GetComponent call throws
    /// NullReferenceException. If the copy was destroyed, the cached component reads as null and is
    /// looked up again on the new copy.
    /// </summary>
    public static tk2dTextMesh GetPrefabButtonTextMesh()
    {
        if (_prefabButtonTextMesh == null)
        {
            _prefabButtonTextMesh = GetPrefabButton().transform.FindChild("text").GetComponent<tk2dTextMesh>();
        }

        return _prefabButtonTextMesh;
    }

    /// <summary>
    /// Reads the AudioSource from the root of the shared button copy. If the root has none,
    /// GetComponent returns null, nothing useful is cached, and each later call repeats the lookup.
    /// </summary>
    public static AudioSource GetPrefabButtonAudioSource()
    {
        if (_prefabButtonAudioSource == null)
        {
            _prefabButtonAudioSource = GetPrefabButton().GetComponent<AudioSource>();
        }

        return _prefabButtonAudioSource;
    }
}
