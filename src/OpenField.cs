/*
 * After the base Do, activates the scene object Field and its Marker child, looked up on first use
 * and cached, then completes the task.
 */
using UnityEngine;

public class OpenField : TaskNpc
	{
		private GameObject mine;
		private GameObject marker;

		public override void Do()
		{
			base.Do();
			
			mine = GetField();
			mine.active = true;			
			marker.active = true;
			
			CompleteTask(this);
		}

		private GameObject GetField()
		{
			if (mine != null)
			{
				return mine;
			}
			mine = GameObject.Find("Field");
			marker = mine.transform.FindChild("Marker").gameObject;
			return mine;
		}
	}
