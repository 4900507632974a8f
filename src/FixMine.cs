/*
 * After the base Do, activates the scene object Mine and its Marker child, looked up on first use
 * and cached, then completes the task.
 */
using UnityEngine;

public class FixMine : TaskNpc
	{
		private GameObject mine;
		private GameObject marker;

		public override void Do()
		{
			base.Do();
			
			mine = GetMine();
			mine.active = true;			
			marker.active = true;
			
			CompleteTask(this);
		}

		private GameObject GetMine()
		{
			if (mine != null)
			{
				return mine;
			}
			mine = GameObject.Find("Mine");
			marker = mine.transform.FindChild("Marker").gameObject;
			return mine;
		}
	}
