/*
 * Plays the "JumpAnimation" clip on this object whenever it receives a pointer-down message.
 */
using UnityEngine;

public class JumpOnPointerDown : MonoBehaviour {

	void Start () {}
	void Update () {}

	void OnPointerDown() {
		AnimationEffects.GetInstance().PlayClipOn(gameObject, "JumpAnimation");
	}

}
