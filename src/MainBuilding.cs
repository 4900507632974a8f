using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The main building: the level's resources as the rest of the level reaches them, and the home of
/// the workers. On start it loads the level's starting resources from the config.
/// </summary>
public class MainBuilding : MonoBehaviour
{
    #region fields

    public bool returnToMain = true;

    private static MainBuilding _instance;
    private readonly List<GameObject> _workers = new List<GameObject>();

    #endregion fields

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        ResourceManager.GetInstance().GetConfigResource(ConfigManager.GetInstance().GetLevel(Application.loadedLevelName));
    }

    public static MainBuilding GetInstance()
    {
        return _instance;
    }

    #region resources

    public int GetResourceCount(ResourceManager.ResourceType type)
    {
        return ResourceManager.GetInstance().GetCount(type);
    }

    public bool HasResources(Dictionary<ResourceManager.ResourceType, int> resources)
    {
        return resources.All(r => ResourceManager.GetInstance().HasResource(r.Key, r.Value));
    }

    public void GetResources(Dictionary<ResourceManager.ResourceType, int> resources)
    {
        foreach (KeyValuePair<ResourceManager.ResourceType, int> resource in resources)
        {
            ResourceManager.GetInstance().GetResource(resource.Key, resource.Value);
        }
    }

    public void AddResources(Dictionary<ResourceManager.ResourceType, int> resources)
    {
        foreach (KeyValuePair<ResourceManager.ResourceType, int> resource in resources)
        {
            ResourceManager.GetInstance().AddResource(resource.Key, resource.Value);
        }
    }

    public void StopHint()
    {
        ResourceManager.GetInstance().StopHint();
    }

    #endregion resources

    #region workers

    /// <summary>
    /// A new worker comes out at the building and is counted as one more idle WORKER.
    /// </summary>
    public void AddWorker()
    {
        _workers.Add((GameObject)Instantiate(Init.WorkerPrefab, transform.position, Quaternion.identity));
        ResourceManager.GetInstance().AddResource(ResourceManager.ResourceType.WORKER, 1);
    }

    /// <summary>
    /// At the level's end the workers cheer.
    /// </summary>
    void SendHappyWorkers()
    {
        foreach (GameObject worker in _workers)
        {
            if (worker != null)
            {
                worker.GetComponent<tk2dAnimatedSprite>().Play("happy");
            }
        }
    }

    #endregion workers
}
