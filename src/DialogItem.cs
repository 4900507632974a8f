/*
 * Skips the current dialog message when this object receives a pointer press.
 */
using UnityEngine;

public class DialogItem : MonoBehaviour {

    void OnPointerDown() {
        DialogManager.GetInstance().SkipCurrentMessage();
    }
}
