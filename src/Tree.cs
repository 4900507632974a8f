using UnityEngine;

/// <summary>
/// Spawns a cut-tree prefab at this tree's spot when its resource is taken.
/// </summary>
public class Tree : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGotResource() {
        // The path is relative to a Resources folder; a failed load makes Instantiate throw.
        Instantiate(Resources.Load("Resources/CuttedTree"), gameObject.transform.position, gameObject.transform.rotation);
        
    }
}
