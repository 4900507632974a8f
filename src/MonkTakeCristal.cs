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
		
		// Resources are taken before the Monk lookup. If the Monk is missing, they are spent and
		// the task stays incomplete.
		MainBuilding.GetInstance().GetResources(require.needResourceTypeAndAmount);
		monk = GameObject.Find ("Monk");
		
		
		if (monk == null) {
			Logger.Log("Monk is not found");
			return;
		}
		  
		WayPoint mineWaypoint = PathManager.GetInstance().FindGameObjectWayPoint(monk);
		// A Monk that is not on a waypoint still lets the task complete.
		if (mineWaypoint != null) {
			mineWaypoint.DetachGameObject(monk); 
		}
		
		CompleteTask(this);
	}
}
