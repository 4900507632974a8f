/*
 * Moves MoveObject around the child transforms of this object in an endless loop, keeping its z
 * and easing towards each target with Lerp every frame.
 */
using UnityEngine;


public class MoveByPoints : MonoBehaviour {
    public Transform MoveObject;
    public float MoveSpeed = 0.5f;

    private Transform[] points;
    /// <summary>
    /// Starts at 1 because GetComponentsInChildren also returns this object's own transform first;
    /// after the last point it wraps back to 1.
    /// </summary>
    private int numTargetPoint = 1;

    // Use this for initialization
    void Start()
    {

        points = GetComponentsInChildren<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 targetVector = new Vector3(points[numTargetPoint].position.x, points[numTargetPoint].position.y,
                                           MoveObject.position.z);
        // Within half a unit of the target counts as reached, since Lerp only approaches it.
        if (Vector3.Distance(MoveObject.position, targetVector) < 0.5)
        {
            numTargetPoint++;
            if (numTargetPoint >= points.Length)
            {
                numTargetPoint = 1;
            }
        }

        MoveObject.position = Vector3.Lerp(MoveObject.position, targetVector, MoveSpeed * Time.deltaTime);
    }
}
