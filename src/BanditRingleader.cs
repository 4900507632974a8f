/*
 * Completing this task stops new enemies from being sent, sends the current ones back to their
 * start, and destroys the scene object named BanditRingleader.
 */
using System;
using UnityEngine;
	public class BanditRingleader : TaskNpc
	{
		public override void Do()
		{		
			StopAttack();
			CompleteTask(this);
		}
	
		private void StopAttack()
		{
			EnemyManager.GetInstance().SendType = EnemyManager.SendingType.NONE;
			EnemyManager.GetInstance().SendEnemiesToStart();
			
			GameObject banditRingleader = GameObject.Find("BanditRingleader");
			UnityEngine.Object.Destroy(banditRingleader);
		}
	}
