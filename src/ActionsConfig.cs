/*
 * Maps each resource type to the amount one action lists.
 */
using System.Collections.Generic;

public class ActionsConfig
{
    public Dictionary<ResourceManager.ResourceType, int> ResourceTypeAndAmount = new Dictionary<ResourceManager.ResourceType, int>();
}
