using System;
using UnityEngine;


public class BuildDum : TaskNpc
	{	
		private GameObject waterParticles;
		private GameObject waterFall;
		private GameObject lakeSprite;
		
		/// <summary>
		/// Only runs once the dependent task is complete. It places the dam stone, then starts the
		/// water particles, waterfall and lake animations. Finally it fades the canal water in over
		/// 12 seconds and completes the task.
		/// </summary>
		public override void Do()
		{		
		    if (!IsDependentTaskComplete())
		    {
		        return;
		    }
			// Any of the named scene objects being absent throws after the stone has already been
			// created.
			CreateStoneFix ();
			waterParticles = GameObject.Find ("WaterParticlesLevel9");
			waterFall = GameObject.Find ("WaterfallLevel9");
			lakeSprite = GameObject.Find ("LakeSprite");
			
			waterParticles.GetComponent<ParticleEmitter>().emit = true;						
			waterParticles.GetComponent<Animation> ().Play ();
			waterFall.GetComponent<Animation> ().Play ();
			lakeSprite.GetComponent<Animation> ().Play ();
			
			GameObject level9Canal = GameObject.Find ("CanalGround");
			GameObject canalWater = level9Canal.transform.FindChild ("canal_water_sprite").gameObject;
    		canalWater.active = true;
    		AnimationEffects.GetInstance().FadeChangeSprite(0, 1, 12, canalWater);
			CompleteTask(this);
		}
		
		private void CreateStoneFix()
		{
			UnityEngine.Object dumpFixStall = Resources.Load("Resources/DumpFixStone");
			Vector3 position = new Vector3(450, -76, -20);
			
			GameObject dumpFixStoneInctance = (GameObject)UnityEngine.Object.Instantiate(dumpFixStall);
			dumpFixStoneInctance.transform.position = position;
			
			AnimationEffects.GetInstance().FadeChangeSprite (0, 1, 0.5f, dumpFixStoneInctance);
			AnimationEffects.GetInstance().MakeBuildingEmit(dumpFixStoneInctance.transform.position);
		}	
		
	}
