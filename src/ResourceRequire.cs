/*
 * Locates and holds the resource cost of an object's action. GetResourceRequire first looks at the
 * default action of the object's BaseBehaviour, then at the object itself, and unserializes
 * whichever it finds so its dictionary reflects the stored array. Costs live in a dictionary
 * mirrored to an int array through the base class helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ResourceRequire : SerializedBehaviour {

    public string actName;

    [SerializeField]
    public Dictionary<ResourceManager.ResourceType,int> needResourceTypeAndAmount = new Dictionary<ResourceManager.ResourceType,int>();

    [HideInInspector, SerializeField]
    private int[] needResourceAmount = new int[ResourceManager.GetAsArray().Length];

    // Use this for initialization
    void Start() {

    }

    public override void Serialize() {        
        needResourceAmount = SerializeResourceTypeAmountDictionary(needResourceTypeAndAmount, needResourceAmount);
    }

    public override void Unserialize() {        
        needResourceAmount = UnserializeResourceTypeAmountDictionary(needResourceTypeAndAmount, needResourceAmount);
    }

    /// <summary>
    /// Each call unserializes again, overwriting the dictionary with the array's contents.
    /// </summary>
    public static ResourceRequire GetResourceRequire(GameObject go) {
        ResourceRequire resReq = GetResourceRequireFromDefaultAction(go);
        if (resReq != null) {
            resReq.Unserialize();            
            return resReq;
        }

        resReq = go.GetComponent<ResourceRequire>();
        if (resReq != null) {
            resReq.Unserialize();            
            return resReq;
        }

        return null;
    }

    private static ResourceRequire GetResourceRequireFromDefaultAction(GameObject go) {
        BaseBehaviour bb = go.GetComponent<BaseBehaviour>();

        if (bb == null) {
            return null;
        }
                
        // The default action is consulted when useDefaultAct is set or the object is a barrack;
        // the index is only checked against the array length.
        if (bb.useDefaultAct || bb.contructionType == BuildingManager.ConstructionType.BARRACK) {
            if (bb.actions.Length > bb.defaultActIdx) {
                BaseAction ba = bb.actions[bb.defaultActIdx];
                if (ba != null) {
                    return ba.GetComponent<ResourceRequire>();
                }
            }
        }

        return null;
    }
    
    /// <summary>
    /// When both components are enabled, the ResourceRequire name replaces the Resource name; the
    /// result is null when neither applies.
    /// </summary>
    public static string GetRequireText(GameObject go) {
        string retVal = null;

        Resource res = go.GetComponent<Resource>();
        if (res != null && res.enabled) {
            retVal = res.actName;
        }

        ResourceRequire rr = ResourceRequire.GetResourceRequire(go);
        if (rr != null && rr.enabled) {
            retVal = rr.actName;
        }

        return retVal;
    }

    /// <summary>
    /// Merges into the existing costs rather than replacing them; a null or empty input leaves the
    /// serialized array untouched.
    /// </summary>
    public void FromDictionary(Dictionary<ResourceManager.ResourceType, int> resources) {
        if (resources == null || resources.Count < 1) {
            return;
        }
        
        foreach (KeyValuePair<ResourceManager.ResourceType, int> resource in resources) {
            this.needResourceTypeAndAmount[resource.Key] = resource.Value;
        }

        Serialize();
    }
}
