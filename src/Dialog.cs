using UnityEngine;

/// <summary>
/// Tapping the dialog skips the current message.
/// </summary>
public class Dialog : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnPointerDown() {
        DialogManager.GetInstance().SkipCurrentMessage();
    }
}
