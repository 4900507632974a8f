using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What an exchange gives the player: resource kind to amount.
/// </summary>
public class ResourceGiver : MonoBehaviour
{
    public Dictionary<ResourceManager.ResourceType, int> giveResourceTypeAndAmount = new Dictionary<ResourceManager.ResourceType, int>();
}
