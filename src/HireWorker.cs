using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hires a worker at the main building for the cost that the config's actions line gives, and
/// hands itself to the icon button on its object.
/// </summary>
public class HireWorker : BaseAction
{
    public string configKey = "actions.worker";

    void Start()
    {
        GetComponent<ResourceRequire>().FromDictionary(ConfigManager.GetInstance().GetActionConfig(configKey));

        IconButton icon = IconButton.GetIconButton(gameObject);
        if (icon != null)
        {
            icon.SetAction(this, MainBuilding.GetInstance().gameObject);
            icon.UpdateActionButtons();
        }
    }

    public override void Act(GameObject context)
    {
        Dictionary<ResourceManager.ResourceType, int> cost = ResourceRequire.GetResourceRequire(gameObject).needResourceTypeAndAmount;
        if (!MainBuilding.GetInstance().HasResources(cost))
        {
            Logger.Log("Not enough resources to hire a worker");
            return;
        }

        MainBuilding.GetInstance().GetResources(cost);
        ResourceManager.GetInstance().IncreaseTotalWorker();
    }
}
