/*
 * Gathers the child TaskAtoms of this object into one row of goals. Start collects them, sorts
 * them by object name, localizes their texts and places them in slots along y -390. IsCompleted
 * polls the children, fires OnTaskComplete for each newly finished one and drops it from the list.
 * UpdateAtomPos then slides the rest into their new slots. When the group itself completes, its
 * whole object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    public class TaskGroup : TaskAtom
    {
        /// <summary>
        /// Null until Start runs, so IsCompleted returns false before then.
        /// </summary>
        private List<TaskAtom> TaskAtoms;

        void Start()
        {
            TaskAtoms = new List<TaskAtom>();
            // The result includes this group's own TaskAtom, which the check below skips.
            TaskAtom[] task = GetComponentsInChildren<TaskAtom>();
            for (int i = 0; i < task.Length; i++)
            {
                if (task[i].gameObject != this.gameObject)
                {
                    TaskAtoms.Add(task[i]);
                }
            }

            // The name order decides the slot; for example, Goal1, Goal2, Goal3 end up left,
            // middle and right. String.Compare here is culture-sensitive.
            TaskAtoms.Sort(SortByGameObjectName);
            UpdateGoalTexts();
        }

        public static int SortByGameObjectName(Component c1, Component c2)
        {
            return String.Compare(c1.gameObject.name, c2.gameObject.name);
        }

        /// <summary>
        /// True when the list is empty or every remaining atom has markAsCompleted set; atoms
        /// removed here no longer count.
        /// </summary>
        public override bool IsCompleted()
        {
            if (TaskAtoms == null)
                return false;

            if (TaskAtoms.Count > 0)
            {
                TaskAtom taskAtom;
                for (int i = 0; i < TaskAtoms.Count; i++)
                {
                    taskAtom = TaskAtoms[i];

                    if (taskAtom.IsCompleted() && !taskAtom.markAsCompleted)
                    {
                        TaskAtoms.Remove(taskAtom);
                        taskAtom.OnTaskComplete();
                    }
                }
                foreach (TaskAtom atom in TaskAtoms)
                {
                    if (!atom.markAsCompleted)
                    {
                        return false;
                    }
                }
                return true;
            }
            // An empty list, for example once every atom has been removed, counts as complete.
            return true;
        }

        /// <summary>
        /// Unlike an atom, a finished group destroys its object together with all child atoms.
        /// </summary>
        public override void OnTaskComplete()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Localizes each description and sets maxChars to its length plus 10 so it fits. The
        /// committed text is stored back in Description, so UpdateStatus builds on the localized
        /// text. Each atom is then placed with GetPos, and the renderers of isHide atoms are turned
        /// off. The slot counter j is shared across atoms, and hidden atoms still take a slot here,
        /// unlike in UpdateAtomPos.
        /// </summary>
        public void UpdateGoalTexts()
		{
			int j = 0;
			for (int i = 0, max = TaskAtoms.Count; i < max; i++) {
				tk2dTextMesh textMesh = TaskAtoms [i].GetComponent<tk2dTextMesh> ();
				string text = LocalizationManager.GetInstance ().Get (TaskAtoms [i].Description);
				textMesh.maxChars = 10 + text.Length;
				textMesh.text = text;
				textMesh.Commit ();
				TaskAtoms [i].Description = textMesh.text;

				TaskAtoms [i].transform.position = GetPos(i, ref j);
				if (TaskAtoms [i].isHide) {
					foreach (Renderer render in TaskAtoms [i].GetComponentsInChildren<Renderer> ()) {
						render.enabled = false;
					}
				}
			}
		}

        /// <summary>
        /// Slides each visible atom from where it is to its slot over one second, skipping hidden
        /// ones without using a slot; the loop stops once three slots are used, which only the
        /// three-or-more layout reaches.
        /// </summary>
        public void UpdateAtomPos()
        {
        	int j = 0;
            for (int i = 0, max = TaskAtoms.Count; i < max; i++)
            {
                if (TaskAtoms[i].isHide)
                {
                    continue;
                }
                if (j > 2)
                {
                    break;
                }

                StartCoroutine(SetPos(TaskAtoms[i].transform.position, GetPos(i, ref j), TaskAtoms[i], 1));
            }
        }

        /// <summary>
        /// Keeps z, sets y to -390 and picks x from the atom count, shrinking wide text through its
        /// scale. With three or more atoms, slot 0 starts at -440 (width capped at 300), slot 1 is
        /// centred and slot 2 ends at 460 (both capped at 280); a later slot matches no case and
        /// gets x 0. With two, slot 0 gets -50 - (x + 20) * scale (width 200 at scale 1 gives -270)
        /// and slot 1 gets 50. A single atom is centred at -x / 2.
        /// </summary>
        private Vector3 GetPos(int index, ref int j)
        {
        	float x, y;
            float space = 50;
            float xPos = 0; 
            					
            Vector3 position = TaskAtoms[index].transform.position;
            tk2dTextMesh messageText = TaskAtoms[index].GetComponent<tk2dTextMesh>();
	
			messageText.CalcSize(out x, out y);
            if(TaskAtoms.Count >= 3){
	            switch (j)
	            {
	                case 0:
	                	xPos = -440;
	                	if (x > 300) {
							messageText.scale = new Vector3 (300/x, 1, 400);
	                	}
	                    break;
	                case 1:
	                	if (x > 280) {
							messageText.scale = new Vector3 (280/x, 1,400);
	                	}
	                    xPos = - (x*messageText.scale.x)/2;
	                    break;
	                case 2:
	                	if (x > 280) {
							messageText.scale = new Vector3 (280/x, 1, 400);
	                	}
	                    xPos = 460 - x * messageText.scale.x;
	                    break;
	            }
	            j++;
            }
            else if (TaskAtoms.Count == 2) {
            	if (j == 0) {	
            		if (x > 360) {
						messageText.scale = new Vector3 (360/x, 1, 400);
	            	}
	                x += 20;
                } 
            	else {
	            	if (x > 355) {
						messageText.scale = new Vector3 (355/x, 1, 400);
	                }
                }
                xPos = (-1 + j*2)*space + x*messageText.scale.x*(j-1);
                j++;
            } 
            else if (TaskAtoms.Count == 1) {
                xPos = - x/2;
            }
	            
                position.x = xPos;
                position.y = -390;
            

            return position;
        }

        /// <summary>
        /// Moves go from fromPos towards toPos each frame end, with progress equal to elapsed
        /// seconds divided by time, until progress reaches 1.
        /// </summary>
        public IEnumerator SetPos(Vector3 fromPos, Vector3 toPos, TaskAtom go, float time)
        {
            float i = 0.0f;
            float rate = 0.0f;
            while (i < 1.0)
            {
                go.transform.position = Vector3.Lerp(fromPos, toPos, i);
                rate += Time.deltaTime;
                i = rate/time;
                yield return new WaitForEndOfFrame();
            }
        }
        /// <summary>
        /// Plays the star track on every atom still in the list, without fading any of them out.
        /// </summary>
        public void HightLightTasks(){
        	foreach (TaskAtom t in TaskAtoms) {
        		t.HighlightAtom(false);
        	}
        }
    }
