/*
 * Once the dependent task is complete, takes the required resources from the main building, adds
 * the given ones, plays a building emit effect, and completes the task if CompleteAfter is set.
 */
using UnityEngine;

public class ExchangeResources : TaskNpc
{
	public bool IsArtefactReceived = false;
	public bool CompleteAfter = true;

	public override void Do ()
	{
		if (!IsDependentTaskComplete()) {
			return;
		}

		ResourceRequire require = GetComponent<ResourceRequire>();
		ResourceGiver giver = GetComponent<ResourceGiver>();
		MainBuilding.GetInstance().GetResources(require.needResourceTypeAndAmount);
		MainBuilding.GetInstance().AddResources(giver.giveResourceTypeAndAmount);

		AnimationEffects.GetInstance().MakeBuildingEmit(MainBuilding.GetInstance().transform.position);
		if (CompleteAfter) {
			CompleteTask(this);
		}
	}   
}
