/*
 * Holds one level's settings read from the config file: gold and silver time values and
 * main-building resource amounts. ToString lists the name and each resource as type=amount.
 */
using System.Collections.Generic;

public class LevelConfig {
    public string Name;
    public float GoldTime;
    public float SilverTime;
    public Dictionary<ResourceManager.ResourceType, int> MainBuildingResources = new Dictionary<ResourceManager.ResourceType, int>();

    public override string ToString() {
        string res = string.Empty;
		res += "Name: " + Name + "\n";
        foreach (var mainResource in MainBuildingResources)
            res += mainResource.Key + "=" + mainResource.Value + "\n";
        return res;
    }
}
