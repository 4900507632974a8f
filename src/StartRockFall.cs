/*
 * On interaction, sends OnRockFall to the assigned rock, which Rockfall answers by starting its
 * fall.
 */
using UnityEngine;

public class StartRockFall : MonoBehaviour {

    public GameObject rock;

    public void OnInteract() {
        rock.SendMessage("OnRockFall");
    }
}
