/*
 * ShowPointers puts an Init.TutorialArrow PointerHeight units above each non-null object, at
 * Init.TutorialPointerZLayer, and adds it to one static list shared by every caller.
 * DestroyPointers destroys every arrow in that list and empties it, so arrows from repeated
 * ShowPointers calls pile up until it runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// Tutorial pointers: an arrow over each object that the player is asked to touch.
    /// </summary>
    public class TutorialTask
    {
        private const float PointerHeight = 60f;

        private static readonly List<GameObject> Pointers = new List<GameObject>();

        public static void ShowPointers(GameObject[] objects)
        {
            foreach (GameObject go in objects)
            {
                if (go == null)
                {
                    continue;
                }
                Vector3 position = go.transform.position;
                Pointers.Add((GameObject)Object.Instantiate(Init.TutorialArrow,
                    new Vector3(position.x, position.y + PointerHeight, Init.TutorialPointerZLayer), Quaternion.identity));
            }
        }

        public static void DestroyPointers()
        {
            foreach (GameObject pointer in Pointers)
            {
                Object.Destroy(pointer);
            }
            // Emptying the list drops the destroyed arrows, so a later call does not destroy them
            // again.
            Pointers.Clear();
        }
    }
}
