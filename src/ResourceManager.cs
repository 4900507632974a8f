/*
 * Keeps the player's resource counts and broadcasts every change. GetConfigResource fills the
 * store from a level config and records the starting worker and soldier totals. GetResource and
 * AddResource then change counts and send OnResourceUpdate to registered objects and the tutorial,
 * and OnHintResourceUpdate to the active hint. Serialize and Unserialize mirror the dictionary
 * into an int array through the base class helpers.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ResourceManager : SerializedBehaviour {

    public enum ResourceType { WOOD, FOOD, MONEY, STONE, WORKER, ROOM, AX, CRYSTAL, HERO, MAGIC_BALL, CORN, OGR, IRON, ARMOR, TIME, SOLDIER, EMPTY, TOTAL_WORKER, TOTAL_SOLDIER };
    /// <summary>
    /// Artefact types can be checked and added but are never spent by GetResource.
    /// </summary>
    private ResourceType[] Artefacts = { ResourceType.AX };

    /// <summary>
    /// Each object here receives OnResourceUpdate on every change; destroyed entries are skipped
    /// but never removed.
    /// </summary>
    List<GameObject> _registerObjects = new List<GameObject>(50);

    private static ResourceManager _instance;
    private GameObject _activeHint;
    private TutorialManager _tutorialInsatce;

    [SerializeField]
    public Dictionary<ResourceType, int> resourceStore = new Dictionary<ResourceType, int>();

    [SerializeField]
    static Array resourceTypeArray;

    [HideInInspector, SerializeField]
    private int[] resourceStoreArray = new int[ResourceManager.GetAsArray().Length];

    private GameObject resourceHintIcon;

    private int _totalWorkers;
    private int _totalKnights;

	private void Awake() {
        _instance = this;        
	}

    private void Start() {
        _tutorialInsatce = TutorialManager.GetInstance();
    }

    public void StopHint() {
        if (_activeHint != null) {
            _activeHint.GetComponent<ResourceHint>().HideHint();
        }
    }

    public void RegisterActiveHiht(GameObject hint){
        RegisterActiveHiht(hint, true);
    }

    public void RegisterObject(GameObject obj) {
        _registerObjects.Add(obj);
    }

    public void UnregisterObject(GameObject obj) {
        _registerObjects.Remove(obj);
    }

    public void RegisterActiveHiht(GameObject hint, bool isRegister) {        
        if (isRegister) {
            _activeHint = hint;
        } else {
            _activeHint = null;
        }
    }

    /// <summary>
    /// A type absent from the store reports false even for a count of 0.
    /// </summary>
    public bool HasResource(ResourceType type, int count){        
        if (resourceStore.ContainsKey(type)) {
            return resourceStore[type] >= count;
        }
       
		return false;    	
    }

    public bool IsArtefact(ResourceType type) {
        foreach (ResourceType artefactType in Artefacts) {
            if (artefactType == type) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Does nothing, with no notification, when the stock is too low or the type is an artefact.
    /// The hint and the tutorial are notified only for non-zero counts, while registered objects
    /// are notified every time.
    /// </summary>
    public void GetResource(ResourceType type, int count){
        if (!HasResource(type, count) || IsArtefact(type)) {
            return;
        }
        
        resourceStore[type] -= count;
            
        if (_activeHint != null && count != 0) {
            _activeHint.SendMessage("OnHintResourceUpdate", type);
        }

        foreach (GameObject obj in _registerObjects) {
            if (obj != null) {
                obj.SendMessage("OnResourceUpdate", type, SendMessageOptions.DontRequireReceiver);
            }
        }

        if (_tutorialInsatce != null && count != 0) {
            _tutorialInsatce.SendMessage("OnResourceUpdate", type);
        }                
    }

    public int GetCount(ResourceType type) {
        if (resourceStore.ContainsKey(type)) {
            return resourceStore[type];
        }

        return 0;
    }

    public void AddResource(ResourceType type, int count){
        // The type must already be in the store, as GetConfigResource ensures for every enum
        // value.
        resourceStore[type] += count;

        // For example, with 5 total workers, the add that brings the worker count back to 5 sends
        // RunRevision to the selection manager.
        if (type == ResourceType.WORKER && resourceStore[type] == this._totalWorkers) {
            SelectionManager.GetInstance().SendMessage("RunRevision");
        }

        if (_activeHint != null && count != 0) {
            _activeHint.SendMessage("OnHintResourceUpdate", type, SendMessageOptions.DontRequireReceiver);
        }

        foreach (GameObject obj in _registerObjects) {
            if (obj!=null) {
                obj.SendMessage("OnResourceUpdate", type, SendMessageOptions.DontRequireReceiver);
            }
        }

        if (_tutorialInsatce != null) {
            _tutorialInsatce.SendMessage("OnResourceUpdate", type);
        }
    }

    /// <summary>
    /// Caches the enum values on first use; the field initializers of this class and
    /// ResourceRequire call it to size their arrays.
    /// </summary>
    public static Array GetAsArray() {
        if (resourceTypeArray==null){
            resourceTypeArray = Enum.GetValues(typeof(ResourceManager.ResourceType));
        }

        return resourceTypeArray;
    }


    public void GetConfigResource(LevelConfig level) {
        if (level == null) {
            return;
        }

        // Every enum value gets an entry, and types missing from the config are set to 0 through
        // TryGetValue's default.
        foreach (ResourceType type in GetAsArray()) {
            int tempVal;             
            level.MainBuildingResources.TryGetValue(type, out tempVal); 
            resourceStore[type] = tempVal;                        
        }
        // Runs before the totals below are written, so the array picks them up only at the next
        // Serialize.
        Serialize();

        resourceStore.TryGetValue(ResourceType.WORKER, out this._totalWorkers);
        resourceStore.TryGetValue(ResourceType.SOLDIER, out this._totalKnights);
        
        resourceStore[ResourceType.TOTAL_WORKER] = _totalWorkers;
        resourceStore[ResourceType.TOTAL_SOLDIER] = _totalKnights;

    }

    public override void Serialize() {
        resourceStoreArray = SerializeResourceTypeAmountDictionary(resourceStore, resourceStoreArray);
    }

    public override void Unserialize() {
        resourceStoreArray = UnserializeResourceTypeAmountDictionary(resourceStore, resourceStoreArray);
    }

    /// <summary>
    /// Requires a MainBuilding instance, because the new worker is also added there.
    /// </summary>
    public void IncreaseTotalWorker(){
        ++this._totalWorkers;

        MainBuilding.GetInstance().AddWorker();

        resourceStore[ResourceType.TOTAL_WORKER] = _totalWorkers;
    }

    public void IncreaseTotalKnights() {
        ++this._totalKnights;

        resourceStore[ResourceType.TOTAL_SOLDIER] = _totalKnights;
    }

    public int GetTotalWorkerCount() {        
        return this._totalWorkers;
    }


    public int GetTotalKnightCount() {
        return this._totalKnights;
    }

    public static ResourceManager GetInstance() {
        return _instance;
    }

    /// <summary>
    /// Checks if all keys have needed values. Worker ignored.
    /// </summary>
    public bool HasResourcesWithoutWorkers(Dictionary<ResourceManager.ResourceType, int> resources){
        if (resources == null) {
            return true;
        }

        // Workers are excluded, and an empty dictionary passes because All is true on no elements.
        return resources.Where(kv=>kv.Key!=ResourceType.WORKER).All(kv => HasResource(kv.Key, kv.Value));
    }
}
