/*
 * Drops a rock onto its placed position. Start stores the scene position as the target and lifts
 * the rock to y 500. OnRockFall stops the first Gendalf's animation, waits a second and moves the
 * rock down each frame. It then snaps the rock onto the target and plays sound, camera shake and
 * dust.
 */
using UnityEngine;
using System.Collections;

public class Rockfall : MonoBehaviour {
    Vector3 destinationPos;
    float rockSpeed = 100;
    float rockAcceleration = 7;

    void Start() {
        destinationPos = transform.position;
        transform.position = new Vector3(transform.position.x, 500, transform.position.z);
    }

    public void OnRockFall() {
        StartCoroutine(Fall());
    }

    IEnumerator Fall() {
        // STOP gendalf
        Gendalf[] gf = (Gendalf[])GameObject.FindSceneObjectsOfType(typeof(Gendalf));
        if (gf != null && gf.Length > 0) {
            tk2dAnimatedSprite amSpr = gf[0].GetComponent<tk2dAnimatedSprite>();
            amSpr.Play("stop");
        } // WAIT for 1 second
        yield return new WaitForSeconds(1);

        // If the target is at or above y 500 the loop is skipped and the rock snaps straight
        // there.
        while (transform.position.y > destinationPos.y) {
            // Moves 700 units per second; an overshoot on the last frame is corrected by the snap
            // below.
            transform.Translate(-transform.up * Time.deltaTime * rockSpeed * rockAcceleration);
            // YIELD
            yield return new WaitForEndOfFrame();
        }

        transform.position = destinationPos;
        AudioManager.GetInstance().PlaySound("pick");

        AnimationEffects.GetInstance().CrazyCamera(1f);
        AnimationEffects.GetInstance().RockfallEffect(1f);
        AnimationEffects.GetInstance().ShowDust(this.gameObject, 2f);
        yield return null;
    }
}
