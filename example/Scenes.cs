// The host's scenes, built in code with the objects and fields that their scripts look up, as the
// scene files of an install would hold them. Scenes that the code loads but this code does not hold
// (the other levels, the comics, the main screen) load empty.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the host's scenes in code, so each scene holds the objects, components and field values
/// that its scripts look up by name or type. Build picks one builder by scene name, and any other
/// name builds nothing. Every builder chains four helpers: Add makes a named object at a local
/// position under a parent, With adds or reuses a component and runs a setup on it, and Collider
/// and Text are shorthands for With. Text takes its font from the FontLinker instance, which only
/// the boot scene sets up. Level1 builds its core objects first, then its quest objects, quests,
/// effects and UI.
/// </summary>
public static class Scenes
{
    /// <summary>The build order: level55 is followed by the main screen.</summary>
    public static readonly string[] Order = new[] { "Boot", "Map", "Comics2", "Comics3", "Comics4" }
        .Concat(Enumerable.Range(1, 55).Select(i => "level" + i)).Concat(new[] { "MainScreen" }).ToArray();

    public static void Build(string name)
    {
        // The name checks are exact and case-sensitive, so every other scene in Order, and any
        // unknown name, stays empty.
        if (name == "Boot") BuildBoot();
        else if (name == "Map") BuildMap();
        else if (name == "level1") BuildLevel1();
    }

    #region helpers

    public static GameObject Add(string name, Transform parent, float x, float y, float z)
    {
        GameObject go = new GameObject(name);
        // The parent is set before the local position, so x, y and z are relative to the parent;
        // with a null parent they are world coordinates.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static GameObject With<T>(this GameObject go, Action<T> setup = null) where T : Component
    {
        // An existing component of the type is reused, so a second With<T> on the same object
        // configures that component instead of adding another.
        T component = go.GetComponent<T>() ?? go.AddComponent<T>();
        // The setup runs after AddComponent has returned, so the values it sets are in place
        // before the component's Start runs.
        if (setup != null) setup(component);
        return go;
    }

    public static GameObject Collider(this GameObject go, float width, float height)
    {
        // The box is centred on the object and always has a depth of 1; width and height are in
        // world units.
        return go.With<BoxCollider>(c => c.size = new Vector3(width, height, 1));
    }

    /// <summary>A text mesh drawn with the boot scene's first font.</summary>
    public static GameObject Text(this GameObject go, string text)
    {
        // The linker is read once, before the setup runs; if there is no instance, the text gets a
        // null font.
        FontLinker linker = FontLinker.GetInstance();
        return go.With<tk2dTextMesh>(t =>
        {
            t.text = text;
            t.font = linker == null ? null : linker.LinkCalibri32.data;
        });
    }

    private static T[] All<T>(params GameObject[] objects) where T : Component
    {
        // One entry for each object, in argument order; an object without a T gives a null entry,
        // which BaseNpc.GetActiveTask skips.
        return objects.Select(o => o.GetComponent<T>()).ToArray();
    }

    #endregion helpers

    #region boot and map

    /// <summary>Everything hangs under the Preloader, which keeps its whole tree across scenes.</summary>
    private static void BuildBoot()
    {
        // The root has no parent, and every boot object hangs below it.
        Transform boot = Add("Preloader", null, 0, 0, 0).With<Preloader>().transform;
        Add("ConfigManager", boot, 0, 0, 0).With<ConfigManager>();
        Add("LocalizationManager", boot, 0, 0, 0).With<LocalizationManager>();
        Transform linker = Add("FontLinker", boot, 0, 0, 0).transform;
        // The order of these six names must match the index of each assignment below; index 0,
        // Calibri32, is the font that Text uses.
        tk2dFont[] fonts = new[] { "Calibri32", "CalibriBold32", "Casanova32", "KautivaPro32", "KautivaPro38", "KautivaProOutline48" }
            .Select(n => Font(Add(n, linker, 0, 0, 0))).ToArray();
        // The linker is added only after the fonts exist, so its setup can store all six.
        linker.gameObject.With<FontLinker>(f =>
        {
            f.LinkCalibri32 = fonts[0];
            f.LinkCalibriBold32 = fonts[1];
            f.LinkCasanova32 = fonts[2];
            f.LinkKautivaPro32 = fonts[3];
            f.LinkKautivaPro38 = fonts[4];
            f.LinkKautivaProOutline48 = fonts[5];
        });
        // Init is added last, after all of its siblings.
        Add("Init", boot, 0, 0, 0).With<Init>();
    }

    /// <summary>A font asset drawn at one world unit a pixel, with its texture in its material.</summary>
    private static tk2dFont Font(GameObject go)
    {
        // The font data is added before the font, so the setup's GetComponent finds it.
        go.With<tk2dFontData>().With<tk2dFont>(f =>
        {
            f.data = go.GetComponent<tk2dFontData>();
            f.material = new Material(Shader.Find("tk2d/BlendVertexColor")) { mainTexture = new Texture2D(1, 1) };
            f.manageMaterial = true;
            // A target height of 768 at an orthographic size of 384 gives 768 / (2 × 384) = 1
            // pixel per world unit.
            f.targetOrthoSize = 384;
            f.targetHeight = 768;
            f.dupeCaps = true;
        });
        return go.GetComponent<tk2dFont>();
    }

    /// <summary>Fifty-five markers along five rows of eleven.</summary>
    private static void BuildMap()
    {
        Add("Main Camera", null, 0, 0, -100).With<Camera>();
        Add("MapManager", null, 0, 0, 0).With<MapManager>();
        Add("SelectionManager", null, 0, 0, 0).With<SelectionManager>();
        Transform path = Add("Path", null, 0, 0, 0).transform;
        for (int i = 1; i <= 55; i++)
        {
            // Markers snake through the rows: even rows run from x = -450 to 450 in steps of 90,
            // and odd rows run back. Each row sits 120 lower than the one before. For example,
            // marker 11 is at row 0, column 10, (450, 250), and marker 12 is at row 1, column 0,
            // (450, 130), right below it.
            int row = (i - 1) / 11, column = (i - 1) % 11;
            Add("Marker" + i, path, row % 2 == 0 ? -450 + column * 90 : 450 - column * 90, 250 - row * 120, -5)
                .With<MapMarker>().With<MarkerHint>().With<tk2dAnimatedSprite>().Collider(40, 40);
        }
    }

    #endregion boot and map

    #region level1

    /// <summary>
    /// One level holding each in-level job: resources and the main building's hire action, four goal
    /// groups of NPC quests, the objects those quests look up, and the scene's effects and UI.
    /// </summary>
    private static void BuildLevel1()
    {
        Add("Main Camera", null, 0, 0, -100).With<Camera>();
        Add("SelectionManager", null, 0, 0, 0).With<SelectionManager>();
        Add("ResourceManager", null, 0, 0, 0).With<ResourceManager>();
        GameObject main = Add("MainBuilding", null, 0, -100, -10).With<MainBuilding>().With<tk2dSprite>()
            .With<BaseBehaviour>(b => b.description = "level1.main.building").With<ResourceHint>().With<SelectOutline>().Collider(150, 150);
        // HireWorker.Start reads the ResourceRequire and IconButton from its own object, and it
        // also reads the MainBuilding instance, so all three must be present.
        GameObject hire = Add("HireWorker", null, -450, -250, -70).With<BaseBehaviour>()
            .With<ResourceRequire>(r => r.actName = "action.hire.worker").With<HireWorker>(h => h.spriteId = "worker_icon")
            .With<IconButton>().Collider(60, 60);
        Add("icon", hire.transform, 0, 0, 0).With<tk2dSprite>();
        // The main building's actions can hold the hire component only after both objects exist.
        main.GetComponent<BaseBehaviour>().actions = new BaseAction[] { hire.GetComponent<HireWorker>() };
        Add("ActionMenu", null, 0, 0, 0).With<ActionMenu>().With<tk2dSprite>();
        // BaseNpc finds the hero with GameObject.Find("Hero"), so this name must not change.
        Add("Hero", null, -150, -50, -10).With<tk2dAnimatedSprite>();

        BuildQuestObjects();
        BuildQuests();
        BuildEffects();
        BuildUserInterface();
    }

    /// <summary>What the quests' Do() looks up.</summary>
    private static void BuildQuestObjects()
    {
        // Each Marker is an inactive child 40 above its Field or Mine.
        Add("Marker", Add("Field", null, -400, 300, -5).transform, 0, 40, 0).SetActive(false);
        Add("Marker", Add("Mine", null, -250, 300, -5).transform, 0, 40, 0).SetActive(false);
        Add("PowderBags", null, -100, 300, 10).With<tk2dSprite>();
        Add("Magic_ball", null, 450, 150, 10).With<tk2dSprite>();
        Add("WaterParticlesLevel9", null, 450, 0, -5).With<ParticleEmitter>().With<Animation>();
        Add("WaterfallLevel9", null, 450, 0, -4).With<Animation>();
        Add("LakeSprite", null, 400, -50, -3).With<Animation>();
        Add("canal_water_sprite", Add("CanalGround", null, 350, -50, -3).transform, 0, 0, 0).With<tk2dSprite>().SetActive(false);
        // The bandit is a child of EnemyManager, whose Start records the start position of each
        // child, so SendEnemiesToStart moves it back to (-480, -250).
        Transform enemies = Add("EnemyManager", null, 0, 0, 0).With<EnemyManager>().transform;
        Add("Bandit", enemies, -480, -250, -10).With<tk2dAnimatedSprite>();
    }

    private static GameObject Npc(string name, float x, float y, string portret)
    {
        // Every NPC stands at z = -10, with a clickable 80×100 box and a Marker sprite 70 above
        // it.
        GameObject npc = Add(name, null, x, y, -10).With<tk2dAnimatedSprite>().Collider(80, 100)
            .With<BaseNpc>(n => n.portretSprite = portret);
        Add("Marker", npc.transform, 0, 70, 0).With<tk2dSprite>();
        return npc;
    }

    private static void Give(GameObject npc, params GameObject[] goals)
    {
        // Tasks keep the order of the goals passed in; BaseNpc runs the first one not yet
        // completed, so the farmer offers field before exchange.
        npc.GetComponent<BaseNpc>().tasks = All<TaskNpc>(goals);
    }

    /// <summary>A goal: its text, the "states" sprite below it, and the quest's two lines of talk.</summary>
    private static GameObject Goal<T>(Transform group, string name, string key, Action<T> setup = null) where T : TaskNpc
    {
        // The goal's text shows the raw key, and the keys it stores are prefixed. For example, key
        // "field" gives Description "level1.goal.field", npcTexts ["level1.npc.field"] and
        // heroTexts ["level1.hero.field"].
        GameObject goal = Add(name, group, 0, 0, -60).Text(key).With<T>(t =>
        {
            t.Description = "level1.goal." + key;
            t.npcTexts = new[] { "level1.npc." + key };
            t.heroTexts = new[] { "level1.hero." + key };
            t.rightPortret = "hero_icon";
            t.isNpcTalkFirst = true;
            // The caller's setup runs after the defaults, so it can override any of them.
            if (setup != null) setup(t);
        });
        Add("state", goal.transform, -20, 0, 0).With<tk2dAnimatedSprite>();
        return goal;
    }

    private static Dictionary<ResourceManager.ResourceType, int> Cost(ResourceManager.ResourceType type, int amount)
    {
        return new Dictionary<ResourceManager.ResourceType, int> { { type, amount } };
    }

    /// <summary>Ten quests in four groups of at most three goals, and the NPCs who give them.</summary>
    private static void BuildQuests()
    {
        Transform tasks = Add("TaskManager", null, 0, 0, 0).With<TaskManager>().transform;
        Transform group1 = Add("Group1", tasks, 0, 0, 0).With<TaskGroup>().transform;
        Transform group2 = Add("Group2", tasks, 0, 0, 0).With<TaskGroup>().transform;
        Transform group3 = Add("Group3", tasks, 0, 0, 0).With<TaskGroup>().transform;
        Transform group4 = Add("Group4", tasks, 0, 0, 0).With<TaskGroup>().transform;

        GameObject farmer = Npc("Farmer", -400, 100, "farmer");
        GameObject gnome = Npc("Gnome", -250, 200, "gnome");
        // The elder also carries ElderMonolog and is the recipient of the powder goal.
        GameObject elder = Npc("Elder", -100, 200, "elder").With<ElderMonolog>(e => e.elderText = "level1.elder.text");
        GameObject monkNpc = Npc("Monk", 50, 200, "monk");
        // Ogr and Stonemanson each carry a plain BaseAction, whose Act does nothing.
        GameObject ogrNpc = Npc("Ogr", 200, 250, "ogr").With<BaseAction>();
        GameObject stonemanson = Npc("Stonemanson", 350, 200, "stonemanson").With<BaseAction>();
        GameObject seamaidNpc = Npc("Seamaid", 450, 50, "seamaid");
        GameObject ringleader = Npc("BanditRingleader", -450, -150, "bandit");

        // Goal names repeat across groups, so a goal is told apart only by its group parent.
        GameObject field = Goal<OpenField>(group1, "Goal1", "field");
        GameObject mine = Goal<FixMine>(group1, "Goal2", "mine");
        GameObject powder = Goal<GivePowder>(group1, "Goal3", "powder", t => t.Recipient = elder);
        // Exchange asks for 5 WOOD and gives 10 MONEY, the same amount that the monk's goal then
        // asks for.
        GameObject exchange = Goal<ExchangeResources>(group2, "Goal1", "exchange")
            .With<ResourceRequire>(r => r.FromDictionary(Cost(ResourceManager.ResourceType.WOOD, 5)))
            .With<ResourceGiver>(g => g.giveResourceTypeAndAmount = Cost(ResourceManager.ResourceType.MONEY, 10));
        GameObject monk = Goal<MonkTakeCristal>(group2, "Goal2", "monk")
            .With<ResourceRequire>(r => r.FromDictionary(Cost(ResourceManager.ResourceType.MONEY, 10)));
        GameObject ogr = Goal<Ogr1>(group2, "Goal3", "ogr");
        GameObject fog = Goal<RemoveFog>(group3, "Goal1", "fog");
        // Fog is built first, so both the seamaid and dam goals can point their dependentTask at
        // its TaskNpc.
        GameObject seamaid = Goal<SeamaidGetArtefact>(group3, "Goal2", "seamaid", t => t.dependentTask = fog.GetComponent<TaskNpc>())
            .With<ResourceRequire>(r => r.FromDictionary(Cost(ResourceManager.ResourceType.STONE, 5)));
        GameObject dam = Goal<BuildDum>(group3, "Goal3", "dam", t => t.dependentTask = fog.GetComponent<TaskNpc>());
        GameObject bandit = Goal<BanditRingleader>(group4, "Goal1", "bandit");

        // The gnome's list puts mine before dam, so dam is offered only once mine is completed.
        Give(farmer, field, exchange);
        Give(gnome, mine, dam);
        Give(elder, powder);
        Give(monkNpc, monk);
        Give(ogrNpc, ogr);
        Give(stonemanson, fog);
        Give(seamaidNpc, seamaid);
        Give(ringleader, bandit);

        Transform paths = Add("PathManager", null, 0, 0, 0).With<PathManager>().transform;
        // Each waypoint stands at the spot of the NPC it holds: (200, 250) for the ogre and (50,
        // 200) for the monk.
        Add("WayPoint1", paths, 200, 250, 0).With<WayPoint>(w => w.attachedObjects.Add(ogrNpc));
        Add("WayPoint2", paths, 50, 200, 0).With<WayPoint>(w => w.attachedObjects.Add(monkNpc));
    }

    private static void BuildEffects()
    {
        GameObject tree = Add("Tree", null, 300, -100, -10).With<Tree>().With<tk2dSprite>().Collider(60, 100);
        Add("MainTimer", null, 450, 330, -80).With<tk2dSprite>().With<AudioSource>().With<Animation>()
            .With<MainTimer>(t => { t.TimeLength = 10; t.MessageReceiver = tree; t.Message = "OnGotResource"; });
        Transform cart = Add("Cart", null, 0, 0, 0).transform;
        GameObject boat = Add("Boat", null, -300, -300, -5).With<tk2dSprite>();
        Add("Point1", cart, -300, -300, 0);
        Add("Point2", cart, 300, -300, 0);
        // Point1 and Point2 are children of the cart, with the boat starting at Point1's spot,
        // (-300, -300).
        cart.gameObject.With<MoveByPoints>(m => { m.MoveObject = boat.transform; m.MoveSpeed = 0.5f; });
        GameObject rock = Add("Rock", null, 250, 50, -15).With<Rockfall>().With<tk2dSprite>();
        Add("RockTrigger", null, 250, 100, -5).With<StartRockFall>(s => s.rock = rock);
        Add("Gendalf", null, 100, 50, -10).With<Gendalf>().With<tk2dAnimatedSprite>();
        Add("Chicken", null, -300, -150, -10).With<Animation>().With<JumpOnPointerDown>().Collider(40, 40);
        Transform woods = Add("Woods", null, -450, 0, -5).transform;
        // Trees is an inactive child of Forest, and Forest carries ActivateTreesSprite.
        Add("Trees", Add("Forest", woods, 0, 0, 0).With<ActivateTreesSprite>().transform, 0, 0, 0).With<tk2dSprite>().SetActive(false);
        Add("Birds", woods, 0, 20, 0).With<AudioSource>();
        GameObject architect = Add("Architect", null, 450, -200, -10).With<BaseAction>();
        // The switcher holds a reference to the architect object built on the line above.
        Add("BridgeSwitcher", null, 450, -250, -10).With<RotationBridgeSwitcher>(r => r.architect = architect).Collider(40, 40);
        Add("Barrier", null, 450, 300, -5).With<BarrierMessage>(b => { b.hint = "level1.barrier"; b.spriteId = "stone"; });
    }

    private static void BuildUserInterface()
    {
        Transform panel = Add("TopPanel", null, 0, 0, 0).With<TopPanel>().transform;
        ResourceManager.ResourceType[] shown =
        {
            ResourceManager.ResourceType.WOOD, ResourceManager.ResourceType.FOOD, ResourceManager.ResourceType.STONE,
            ResourceManager.ResourceType.MONEY, ResourceManager.ResourceType.WORKER
        };
        for (int i = 0; i < shown.Length; i++)
        {
            ResourceManager.ResourceType type = shown[i];
            // Names are the lowercased types, for example "wood", and the displays sit at x =
            // -300, -150, 0, 150 and 300 for indexes 0 to 4.
            Add(type.ToString().ToLower(), panel, -300 + i * 150, 0, 0).Text("0").With<ResourceDisplay>(d => d.type = type);
        }

        Transform progress = Add("Progress", null, 0, 150, -70).With<ProgressBar>().transform;
        Add("bg", progress, 0, 0, 0).With<tk2dSprite>();
        Add("progress", progress, 0, 0, -1).With<tk2dSprite>();

        Transform options = Add("Options", null, 0, -320, -85).With<UIWindow>(w => w.Title = "options.title").transform;
        Add("Title", options, 0, 40, 0).Text("options.title");
        // The checkbox starts checked and has three children: Check, Text and Disabled.
        Transform sound = Add("Sound", options, -250, 0, -1).With<UICheckbox>(c => { c.DefaultState = true; c.DefaultText = "options.sound"; })
            .Collider(40, 40).transform;
        Add("Check", sound, 0, 0, -1).With<tk2dSprite>();
        Add("Text", sound, 40, 0, 0).Text("options.sound");
        Add("Disabled", sound, 0, 0, -2).With<tk2dSprite>();
        // The slider runs up to 1 and starts at 1; its 400-wide box covers the bar, with the
        // pointer as a child.
        Transform volume = Add("Volume", options, 0, -40, -1).With<UISlider>(s => { s.Label = "options.volume"; s.max = 1; s.defaltValue = 1; })
            .Collider(400, 20).transform;
        Add("Label", volume, -260, 0, 0).Text("options.volume");
        Add("pointer", volume, 0, 0, -1).With<tk2dSprite>();
    }

    #endregion level1
}
