using UnityEngine;

/// <summary>
/// Hint text and sprite id held for a barrier; the component has no logic.
/// </summary>
public class BarrierMessage : MonoBehaviour {

    public string hint;
    public string spriteId;

    // Use this for initialization
    void Start() {

    }
}
