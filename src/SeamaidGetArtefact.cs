/*
 * Once the dependent task is complete and the main building holds the required resources, moves
 * Magic_ball to z -30 and plays a star track from it to a fixed point, then completes the task.
 * Resources are checked but not taken here.
 */
using UnityEngine;

public class SeamaidGetArtefact : TaskNpc
	{

		private GameObject artefact;

		public override void Do()
		{	
		    if (!IsDependentTaskComplete()) {
		        return;
		    }
		    
    		ResourceRequire require = GetComponent<ResourceRequire>();
    		if(!MainBuilding.GetInstance().HasResources(require.needResourceTypeAndAmount)){
    			return; 
    		}
			artefact = GameObject.Find ("Magic_ball");
			
			if(artefact != null) {
				artefact.transform.position = new Vector3 (artefact.transform.position.x,
									artefact.transform.position.y, -30);
				AnimationEffects.GetInstance().ShowStarTrack2(artefact.transform.position, new Vector3(52f, 318f, -30));
			}

			
			CompleteTask(this);
		}
	}
