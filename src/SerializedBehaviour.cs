using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The engine saves no dictionaries, so a behaviour that keeps resource amounts in one mirrors them
/// into an int array indexed by ResourceType, and rebuilds the dictionary from that array.
/// </summary>
public abstract class SerializedBehaviour : MonoBehaviour
{
    /// <summary>
    /// Copies the dictionary into the saved array. Behaviours with nothing to save keep this empty
    /// default.
    /// </summary>
    public virtual void Serialize()
    {
    }

    /// <summary>
    /// Rebuilds the dictionary from the saved array.
    /// </summary>
    public virtual void Unserialize()
    {
    }

    /// <summary>
    /// Returns an array indexed by ResourceType that holds each amount of the dictionary, zero for
    /// the kinds it does not list.
    /// </summary>
    protected int[] SerializeResourceTypeAmountDictionary(Dictionary<ResourceManager.ResourceType, int> dictionary, int[] array)
    {
        int length = ResourceManager.GetAsArray().Length;
        if (array == null || array.Length != length)
        {
            array = new int[length];
        }

        Array.Clear(array, 0, array.Length);
        foreach (KeyValuePair<ResourceManager.ResourceType, int> pair in dictionary)
        {
            array[(int)pair.Key] = pair.Value;
        }

        return array;
    }

    /// <summary>
    /// Refills the dictionary with the array's non-zero entries and returns the array.
    /// </summary>
    protected int[] UnserializeResourceTypeAmountDictionary(Dictionary<ResourceManager.ResourceType, int> dictionary, int[] array)
    {
        dictionary.Clear();
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] != 0)
            {
                dictionary[(ResourceManager.ResourceType)i] = array[i];
            }
        }

        return array;
    }
}
