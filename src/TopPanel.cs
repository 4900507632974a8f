/*
 * Moves the panel to a fixed world position when it starts.
 */
using UnityEngine;

public class TopPanel : MonoBehaviour
{
    void Start ()
	{
        transform.position = new Vector3(0f, 357f, -79f);
    }
	
	void Update ()
	{
	}
}
