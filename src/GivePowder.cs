/*
 * After the base Do, moves PowderBags to z -30, keeping x and y, and plays an emit effect there.
 */
using UnityEngine;


public class GivePowder:TaskNpc {
	

	public override void Do() {
		base.Do ();
		GameObject powder = GameObject.Find ("PowderBags");
		powder.transform.position = new Vector3(powder.transform.position.x, powder.transform.position.y, -30);
    	AnimationEffects.GetInstance().MakeBuildingEmit(powder.transform.position);
   }
}
