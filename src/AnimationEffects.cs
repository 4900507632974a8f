using System.Collections;
using UnityEngine;

/// <summary>
/// Scene effects: clips with an end message, fades, star trails, steam, dust, the rockfall, a camera
/// shake and outlines.
/// </summary>
public class AnimationEffects : MonoBehaviour
{
    private const float StarTrackTime = 1f;
    private const float BuildingEmitTime = 1f;
    private const float ShakeAmplitude = 5f;
    private const float OutlineScale = 1.1f;

    private static AnimationEffects _instance;

    void Awake()
    {
        _instance = this;
    }

    public static AnimationEffects GetInstance()
    {
        return _instance;
    }

    #region clips

    public void PlayClipOn(GameObject go, string clip)
    {
        PlayClipOn(go, clip, null);
    }

    /// <summary>
    /// Plays the clip on the object's Animation; the callback message reaches the object once the
    /// clip's length has passed.
    /// </summary>
    public void PlayClipOn(GameObject go, string clip, string callback)
    {
        Animation anim = go.GetComponent<Animation>();
        anim.Play(clip);
        if (callback != null)
        {
            StartCoroutine(SendAfter(go, callback, anim[clip].length));
        }
    }

    /// <summary>
    /// The prefix and the side that "to" stands on, seen from "from": for example "talk_left".
    /// </summary>
    public string GetClipNameWithDirection(string prefix, GameObject from, GameObject to)
    {
        return prefix + (to.transform.position.x < from.transform.position.x ? "left" : "right");
    }

    IEnumerator SendAfter(GameObject go, string message, float wait)
    {
        yield return new WaitForSeconds(wait);
        if (go != null)
        {
            go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }

    #endregion clips

    #region fades

    /// <summary>
    /// Fades the alpha of the object's sprites from one value to the other over the time.
    /// </summary>
    public void FadeChangeSprite(float from, float to, float time, GameObject go)
    {
        StartCoroutine(Fade(0, from, to, null, time, go, null, null, false));
    }

    /// <summary>
    /// After the delay, fades the sprites' alpha and the texts' colour (alpha following the sprites)
    /// over the time, then sends the message to the receiver and destroys the object when asked.
    /// </summary>
    public void FadeChangeSpiteAndText(float delay, float from, float to, Color textFrom, Color textTo, float time,
                                       GameObject go, string message, GameObject receiver, bool destroy)
    {
        StartCoroutine(Fade(delay, from, to, new[] { textFrom, textTo }, time, go, message, receiver, destroy));
    }

    /// <summary>
    /// textColors, where given, holds the texts' first and last colour.
    /// </summary>
    IEnumerator Fade(float delay, float from, float to, Color[] textColors, float time,
                     GameObject go, string message, GameObject receiver, bool destroy)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        for (float elapsed = 0; ; elapsed += Time.deltaTime)
        {
            if (go == null)
            {
                yield break;
            }

            float part = time > 0 ? elapsed / time : 1;
            float alpha = Mathf.Lerp(from, to, part);
            foreach (tk2dSprite sprite in go.GetComponentsInChildren<tk2dSprite>())
            {
                sprite.colorAlpha = alpha;
            }
            if (textColors != null)
            {
                foreach (tk2dTextMesh text in go.GetComponentsInChildren<tk2dTextMesh>())
                {
                    Color color = Color.Lerp(textColors[0], textColors[1], part);
                    color.a = alpha;
                    text.color = color;
                }
            }
            if (part >= 1)
            {
                break;
            }
            yield return null;
        }

        if (receiver != null && message != null)
        {
            receiver.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
        if (destroy)
        {
            Destroy(go);
        }
    }

    #endregion fades

    #region trails and emitters

    /// <summary>
    /// Moves a star trail from one point to the other.
    /// </summary>
    public void ShowStarTrack(Vector3 from, Vector3 to)
    {
        GameObject tail = (GameObject)Instantiate(Init.TailPrefab, from, Quaternion.identity);
        StartCoroutine(Move(tail, from, to, StarTrackTime));
    }

    public void ShowStarTrack2(Vector3 from, Vector3 to)
    {
        ShowStarTrack(from, to);
    }

    IEnumerator Move(GameObject go, Vector3 from, Vector3 to, float time)
    {
        for (float elapsed = 0; elapsed < time; elapsed += Time.deltaTime)
        {
            if (go == null)
            {
                yield break;
            }
            go.transform.position = Vector3.Lerp(from, to, elapsed / time);
            yield return null;
        }

        Destroy(go);
    }

    public void MakeBuildingEmit(Vector3 position)
    {
        Place(Init.SteamPrefab, position, BuildingEmitTime);
    }

    public void ShowDust(GameObject go, float time)
    {
        Place(Init.AtGroundPrefab, go.transform.position, time);
    }

    public void RockfallEffect(float time)
    {
        Place(Init.bomb, Camera.main.transform.position, time);
    }

    private void Place(Object prefab, Vector3 position, float time)
    {
        Destroy(Instantiate(prefab, position, Quaternion.identity), time);
    }

    #endregion trails and emitters

    #region camera and outline

    /// <summary>
    /// Shakes the main camera for the time, then puts it back.
    /// </summary>
    public void CrazyCamera(float time)
    {
        StartCoroutine(Shake(Camera.main.transform, time));
    }

    IEnumerator Shake(Transform cameraTransform, float time)
    {
        Vector3 start = cameraTransform.position;
        for (float elapsed = 0; elapsed < time; elapsed += Time.deltaTime)
        {
            cameraTransform.position = start + new Vector3(Random.Range(-ShakeAmplitude, ShakeAmplitude),
                                                           Random.Range(-ShakeAmplitude, ShakeAmplitude), 0);
            yield return null;
        }

        cameraTransform.position = start;
    }

    /// <summary>
    /// A new object with the object's sprite, a little larger and one step behind it.
    /// </summary>
    public GameObject CreateOutline(GameObject go)
    {
        GameObject outline = new GameObject("outline");
        tk2dSprite sprite = outline.AddComponent<tk2dSprite>();
        tk2dSprite source = go.GetComponent<tk2dSprite>();
        if (source != null)
        {
            sprite.spriteId = source.spriteId;
            sprite.scale = source.scale * OutlineScale;
        }
        outline.transform.position = go.transform.position + new Vector3(0, 0, 1);

        return outline;
    }

    #endregion camera and outline
}
