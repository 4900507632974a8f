using UnityEngine;

/// <summary>
/// Turns clicks into the game's messages: while controls are on, the front-most object under a
/// click gets OnPointerDown, and OnSelect/OnUnselect follow the clicked object.
/// </summary>
public class SelectionManager : MonoBehaviour
{
    public bool PauseControl = true;

    private static SelectionManager _instance;
    private GameObject _selected;

    void Awake()
    {
        _instance = this;
    }

    public static SelectionManager GetInstance()
    {
        return _instance;
    }

    void Update()
    {
        if (!PauseControl || !Input.GetMouseButtonDown(0))
        {
            return;
        }

        RaycastHit hit;
        GameObject clicked = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)
            ? hit.collider.gameObject : null;
        if (clicked != null)
        {
            clicked.SendMessage("OnPointerDown", SendMessageOptions.DontRequireReceiver);
        }

        if (clicked == _selected)
        {
            return;
        }
        if (_selected != null)
        {
            _selected.SendMessage("OnUnselect", SendMessageOptions.DontRequireReceiver);
        }
        _selected = clicked;
        if (_selected != null)
        {
            _selected.SendMessage("OnSelect", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Hides the object's action marker, its child "Marker".
    /// </summary>
    public void RemoveActionMarker(GameObject go)
    {
        Transform marker = go.transform.FindChild("Marker");
        if (marker != null)
        {
            marker.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Sent when every hired worker is back; what the revision does is not part of this code.
    /// </summary>
    void RunRevision()
    {
        Logger.Log("= Revision: all workers are back =");
    }
}
