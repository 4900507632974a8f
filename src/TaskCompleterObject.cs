using UnityEngine;

/// <summary>
/// Holds only a completion flag.
/// </summary>
public class TaskCompleterObject:MonoBehaviour{
	public bool isComplete;
}
