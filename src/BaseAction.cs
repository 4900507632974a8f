using UnityEngine;

/// <summary>
/// An action that an object offers; spriteId names its icon. Each kind of action overrides Act; the
/// base, which a character can hold for the Act message, does nothing.
/// </summary>
public class BaseAction : MonoBehaviour
{
    public string spriteId;

    public virtual void Act(GameObject context)
    {
    }
}
