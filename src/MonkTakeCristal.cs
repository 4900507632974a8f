/*
 * Once the dependent task is complete, checks that the main building holds the required resources
 * and that the Monk object exists, logging and returning otherwise. Only then does it take the
 * resources, detach the monk from its waypoint if it has one, and complete the task.
 */
using UnityEngine;

public class MonkTakeCristal : TaskNpc
{
	private GameObject monk;    
	
	public override void Do ()
	{
		if (!IsDependentTaskComplete()) {
			return;
		}
		
		ResourceRequire require = GetComponent<ResourceRequire>();
		if(!MainBuilding.GetInstance().HasResources(require.needResourceTypeAndAmount))
			{
			Logger.Log("Not enough resouces");
			return; 
			
		}
		
		monk = GameObject.Find ("Monk");
		
		
		if (monk == null) {
			Logger.Log("Monk is not found");
			return;
		}
		MainBuilding.GetInstance().GetResources(require.needResourceTypeAndAmount);
		  
		WayPoint mineWaypoint = PathManager.GetInstance().FindGameObjectWayPoint(monk);
		if (mineWaypoint != null) {
			mineWaypoint.DetachGameObject(monk); 
		}
		
		CompleteTask(this);
	}
}
