/*
 * Shows elderText as an _elder_1 monolog on OnSceneTaskComplete.
 */
using UnityEngine;

public class ElderMonolog : MonoBehaviour {
    public string elderText;	
	
	
	void OnSceneTaskComplete() {
		DialogManager.GetInstance().Monolog("_elder_1", elderText);		
    }
}
