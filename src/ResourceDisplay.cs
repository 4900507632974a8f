/*
 * Shows one resource count from the main building as text and rewrites it whenever the count
 * changes. Money is capped at 9999 for display, and wood, food and stone at 99.
 */
using UnityEngine;

public class ResourceDisplay : MonoBehaviour
{
    #region fields
    public ResourceManager.ResourceType type;

    [HideInInspector]
    private tk2dTextMesh textMesh;
    
	[HideInInspector]
	private MainBuilding mainBuilding;

    [HideInInspector]
	private int prevCount = 0;

    #endregion fields
	
	void Start ()
    {
        textMesh = GetComponent<tk2dTextMesh>();
        mainBuilding = MainBuilding.GetInstance();
        prevCount = mainBuilding.GetResourceCount(type);
        textMesh.text = prevCount.ToString();
        textMesh.Commit();
   }

	void Update ()
    {
        if (prevCount != mainBuilding.GetResourceCount(type))
        {
			prevCount = mainBuilding.GetResourceCount(type);

			// When returnToMain is off, the worker display shows the TOTAL_WORKER count, but it is
			// refreshed only when the WORKER count changes.
			if(!mainBuilding.returnToMain && type == ResourceManager.ResourceType.WORKER){
				prevCount = mainBuilding.GetResourceCount(ResourceManager.ResourceType.TOTAL_WORKER);				
			}

            switch (type)
            {
                case ResourceManager.ResourceType.MONEY:
                    if (prevCount > 9999)
                        prevCount = 9999;
                    break;
                case ResourceManager.ResourceType.WOOD:
				case ResourceManager.ResourceType.FOOD:
				case ResourceManager.ResourceType.STONE:
                    // For example, a real wood count of 150 is shown as 99; only the displayed
                    // value is capped.
                    if (prevCount > 99)
                        prevCount = 99;
                    break;
				default:
					
					break;
            }
            textMesh.text = prevCount.ToString();
            textMesh.Commit();
        }
	}
}
