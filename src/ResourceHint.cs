/*
 * OnMouseEnter builds a hint from Init.HintPrefab, HintHeight units above the object at the
 * Init.HintZLayer depth, fills its text and, when a ResourceManager exists, registers the object
 * through RegisterActiveHiht. HideHint, also used on exit, destroys the hint and calls
 * RegisterActiveHiht again with false. UpdateText rebuilds the whole text from BaseBehaviour and
 * MarkerHint each time. A call to OnHintResourceUpdate therefore refreshes an open hint and does
 * nothing while none is open.
 */
using UnityEngine;

/// <summary>
/// While the pointer is over the object, a hint shows its description, and on the map the level's
/// best time.
/// </summary>
public class ResourceHint : MonoBehaviour
{
    private const float HintHeight = 60f;
    private const string BestTimeKey = "final.briefing.score.best.time";

    private GameObject _hint;

    /// <summary>
    /// Seconds as "m:ss", for example 75.4 as "1:15".
    /// </summary>
    public static string floatToTime(float seconds)
    {
        // The cast drops the fraction rather than rounding, so 59.9 gives "0:59".
        int total = (int)seconds;
        return (total / 60) + ":" + (total % 60).ToString("00");
    }

    void OnMouseEnter()
    {
        // Closing any hint that is still open comes first, so a repeated enter does not leave an
        // earlier hint behind.
        HideHint();
        Vector3 position = transform.position;
        _hint = (GameObject)Instantiate(Init.HintPrefab, new Vector3(position.x, position.y + HintHeight, Init.HintZLayer), Quaternion.identity);
        UpdateText();

        if (ResourceManager.GetInstance() != null)
        {
            ResourceManager.GetInstance().RegisterActiveHiht(gameObject);
        }
    }

    void OnMouseExit()
    {
        HideHint();
    }

    public void HideHint()
    {
        if (_hint == null)
        {
            return;
        }

        Destroy(_hint);
        _hint = null;

        if (ResourceManager.GetInstance() != null)
        {
            ResourceManager.GetInstance().RegisterActiveHiht(gameObject, false);
        }
    }

    void OnHintResourceUpdate(ResourceManager.ResourceType type)
    {
        if (_hint != null)
        {
            UpdateText();
        }
    }

    private void UpdateText()
    {
        BaseBehaviour baseBehaviour = BaseBehaviour.GetBaseBehaviour(gameObject);
        string text = baseBehaviour == null ? string.Empty : LocalizationManager.GetInstance().Get(baseBehaviour.description);

        MarkerHint markerHint = GetComponent<MarkerHint>();
        if (markerHint != null && markerHint.bestTime != -1)
        {
            text += "\n" + LocalizationManager.GetInstance().Get(BestTimeKey) + " " + floatToTime(markerHint.bestTime);
        }

        tk2dTextMesh textMesh = _hint.transform.FindChild("text").GetComponent<tk2dTextMesh>();
        textMesh.text = text;
        textMesh.Commit();
    }
}
