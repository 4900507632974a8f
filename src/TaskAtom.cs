/*
 * Base for goal entries shown as text meshes that report their own completion. Subclasses override
 * IsCompleted, which is false here. OnTaskComplete sets frame 1 of the child sprite's states clip,
 * plays a star track and fade-out, then sends OnSceneTaskComplete to Recipient. UpdateStatus shows
 * a status after the description.
 */
using UnityEngine;

/// <summary>
/// эти объекты сами следят за ходом выполнения и САМИ! оповещают об этом
/// </summary>
    public class TaskAtom : SerializedBehaviour
    {
        public string Description;
        public int idTaskAtom;
        /// <summary>
        /// TaskGroup counts an atom as done only when this is true, and never fires OnTaskComplete
        /// for it; nothing here sets it.
        /// </summary>
        public bool markAsCompleted;
        public GameObject Recipient; // то что нужно скрипты вызвать после выполнения
        /// <summary>
        /// TaskGroup turns off all renderers of a hidden atom and leaves it out when re-laying out.
        /// </summary>
        public bool isHide;
        private string Status = string.Empty;

        public virtual bool IsCompleted()
        {
            return false;
        }

        public virtual void OnTaskComplete()
        {
            GetComponentInChildren<tk2dAnimatedSprite>().GotoAndStop("states", 1);
            HighlightAtom(true);
            if (Recipient != null)
            {
                Recipient.SendMessage("OnSceneTaskComplete");
            }
        }

        /// <summary>
        /// Plays a star track between two points 20 units above the atom, spanning twice its
        /// rendered text width; for example, position (100, -390) and width 150 give (100, -370) to
        /// (400, -370). With destroy set, it also starts a fade of sprite and text, passing the
        /// parent object and the name UpdateAtomPos, which matches TaskGroup's re-layout method.
        /// </summary>
        public void HighlightAtom(bool destroy)
        {
            tk2dTextMesh textMesh = gameObject.GetComponent<tk2dTextMesh>();
            Vector3 position = gameObject.transform.position;
            Vector3 firstPos = new Vector3(position.x, position.y + 20, position.z);
            Vector3 secondPos = new Vector3(position.x + textMesh.renderer.bounds.size.x*2, position.y + 20, position.z);
            AnimationEffects.GetInstance().ShowStarTrack(firstPos, secondPos);
            if (destroy)
            {
                AnimationEffects.GetInstance().FadeChangeSpiteAndText(2, 1.0f, 0, new Color(0, 0, 0, 0),
                                                                      new Color(0.996f, 0.72156f, 0.396f, 0), 1,
                                                                      gameObject, "UpdateAtomPos", transform.parent.gameObject, true);
            }
        }

        /// <summary>
        /// The text becomes "Description (status)"; after TaskGroup.UpdateGoalTexts, Description
        /// already holds the localized text.
        /// </summary>
        public void UpdateStatus(string status)
        {
            Status = status;
            tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
            textMesh.text = Description + " (" + Status + ")";
            textMesh.Commit();
        }
    }
