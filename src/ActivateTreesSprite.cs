/*
 * Adds an AudioVolumeCustomizator to every sibling object that has an AudioSource, then activates
 * the "Trees" child if it exists.
 */
using UnityEngine;

public class ActivateTreesSprite : MonoBehaviour {

	void Start () {
		// The parent's children include this object, so it gets the component too if it has an
		// AudioSource.
		if (transform.parent != null) {
			foreach (Transform child in transform.parent.transform) {
				if (child.GetComponent<AudioSource>() != null) {
					child.gameObject.AddComponent<AudioVolumeCustomizator>();
				}
			}
		}

		Transform trees = transform.FindChild("Trees");
		if (trees == null) {
			return;
		}

		trees.gameObject.SetActiveRecursively (true);
	}
}
