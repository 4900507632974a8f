using UnityEngine;

/// <summary>
/// A resource that the player gathers; actName names the gathering in hints.
/// </summary>
public class Resource : MonoBehaviour
{
    public string actName;
}
