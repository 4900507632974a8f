/*
 * Counts up to TimeLength seconds and shows the progress on its sprite. When the time runs out it
 * sends Message to MessageReceiver, plays its audio, starts a "Highlight" clip and pauses.
 * Counting starts again only after OnHighlightEnd clears the pause.
 */
using UnityEngine;

public class MainTimer : MonoBehaviour
{
    #region fields

    public int TimeLength;

    public float _TimeElapsed;

    public GameObject MessageReceiver;
    public string Message;

    bool paused = false;
    tk2dSprite sprite;

    #endregion fields

    void Start ()
    {
        sprite = GetComponent<tk2dSprite>();
	}

	void Update ()
    {
        if (!paused)
        {
            _TimeElapsed += Time.deltaTime;
            if (_TimeElapsed >= TimeLength)
            {
                // The elapsed time is reset to zero, so the next cycle starts from empty once
                // OnHighlightEnd unpauses the timer.
                sprite.ProgressValue = 1;
                _TimeElapsed = 0;
                MessageReceiver.SendMessage(Message, SendMessageOptions.DontRequireReceiver);
                this.audio.Play();
                // "OnHighlightEnd" is passed to PlayClipOn, and in this class OnHighlightEnd is
                // the only method that clears the pause.
                AnimationEffects.GetInstance().PlayClipOn(gameObject, "Highlight", "OnHighlightEnd");
                paused = true;

            }
            else
            {
                // For example, with TimeLength 10 and 2.5 seconds elapsed, the sprite shows 0.25.
                sprite.ProgressValue = _TimeElapsed / TimeLength;
            }
        }
	}

    void OnHighlightEnd()
    {
        paused = false;
    }
}
