/*
 * Keeps at most one outline on this object: selecting replaces any existing outline, and
 * unselecting or destroying the object removes it.
 */
using UnityEngine;

public class SelectOutline : MonoBehaviour {

	GameObject outline;

	void Start () {
	}

	void Update () {
	}

	void OnSelect() {
		OnUnselect ();
		outline = AnimationEffects.GetInstance().CreateOutline(gameObject);
		// The outline is parented to this object so that it moves with it.
		outline.transform.parent = gameObject.transform;
	}

	void OnUnselect() {
		if(outline != null) {
			Destroy(outline);
			outline = null;
		}
	}

	void OnDestroy() {
		OnUnselect ();
	}

}
