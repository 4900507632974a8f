using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point of a path that holds objects, such as a character waiting there, until they are
/// released.
/// </summary>
public class WayPoint : MonoBehaviour
{
    public List<GameObject> attachedObjects = new List<GameObject>();

    public void DetachGameObject(GameObject go)
    {
        attachedObjects.Remove(go);
    }
}
