using UnityEngine;

/// <summary>
/// A click on this object tells the architect object to act.
/// </summary>
public class RotationBridgeSwitcher : MonoBehaviour {
    
    public GameObject architect;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
    void OnMouseUp() {
        // Only reacts while the component is enabled.
        if (enabled)
        {
            architect.SendMessage("Act");
        }
    }

    void OnInteract(){
    
    }
}
