/*
 * Drives the two level briefing panels that slide down over a shared backdrop. The start briefing
 * shows a title, a task list and an intro text. The final briefing shows your time, the best time,
 * advice and a medal. InitBriefing finds the scene objects by name once and caches them, and every
 * other method relies on that cache. Closing the start briefing starts the level through
 * TaskManager, then shows the opening monolog and restores pause and selection control after short
 * delays. ShowFinalText plays the closing monolog, then chains into ShowFinalBriefing and
 * ShowMedal, which check _closed after each wait.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BriefingManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so the most recently awakened manager wins and GetInstance returns null before
    /// any Awake has run.
    /// </summary>
    private static BriefingManager _instance;

    private GameObject _briefing;
    private GameObject _back;

    private GameObject _finalBriefing;

    /// <summary>
    /// The backdrop is never deactivated to hide it: HideBack pushes it to z 100, and ShowBack
    /// brings it back to z 0 at full alpha.
    /// </summary>
    private GameObject _briefingBack;

    private GameObject _storyManager;

    private tk2dTextMesh _briefingText;
    private tk2dTextMesh _title;
    private tk2dTextMesh _taskText;

    private tk2dTextMesh _finalTitle;
    private tk2dTextMesh _adivice;
    private tk2dTextMesh _infoBestTime;
    private tk2dTextMesh _infoYourTime;
    private tk2dSprite _medal;
    private tk2dSprite _bgText;
    private tk2dSprite _bgWin;

    /// <summary>
    /// Belongs to this manager, like the objects it caches, so a new manager looks them up again.
    /// </summary>
    private bool _initialized = false;

    /// <summary>
    /// Overwritten by both InitTitle and InitFinalTitle, so it holds whichever title was set last.
    /// </summary>
    private string _titleKey;

    /// <summary>
    /// Set by CloseFinal and cleared when a final briefing starts; the final-briefing coroutines
    /// read it after each wait so they stop once the panel is closed.
    /// </summary>
    private bool _closed;

    // Use this for initialization
    void Awake()
    {
        _instance = this;
    }

    void Start()
    {

    }

    public bool IsInit()
    {
        return _initialized;
    }

    public void InitBriefing()
    {
        // Makes repeated calls from ShowBriefing and MakeBriefingsActive cheap and keeps the first
        // cached references.
        if (_initialized)
            return;

        // GameObject.Find only returns active objects, so the backdrop and both panels must be
        // active the first time this runs.
        _briefingBack = GameObject.Find("BriefingBack");
        Vector3 v3 = _briefingBack.transform.localPosition;
        v3.x = 0; // centered 
        v3.y = 0;
        v3.z = 0;
        _briefingBack.transform.localPosition = v3;



        _briefing = GameObject.Find("Briefing");

        var tasks = _briefing.transform.FindChild("tasks");
        _taskText = tasks.FindChild("task_text").GetComponent<tk2dTextMesh>();
        _bgText = tasks.GetComponent<tk2dSprite>();
        _bgWin = _briefing.GetComponent<tk2dSprite>();

        _briefingText = _briefing.transform.FindChild("text").GetComponent<tk2dTextMesh>();
        _title = _briefing.transform.FindChild("title").GetComponent<tk2dTextMesh>();

        _finalBriefing = GameObject.Find("BriefingFinal");
        _finalTitle = _finalBriefing.transform.FindChild("title").GetComponent<tk2dTextMesh>();
        _adivice = _finalBriefing.transform.FindChild("advice").FindChild("advice_text").GetComponent<tk2dTextMesh>();

        _infoYourTime = _finalBriefing.transform.FindChild("text_your_time").GetComponent<tk2dTextMesh>();
        _infoBestTime = _finalBriefing.transform.FindChild("text_best_time").GetComponent<tk2dTextMesh>();
        _medal = _finalBriefing.transform.FindChild("medal").GetComponent<tk2dSprite>();
        HideBack();

        _initialized = true;
        // The resolution message is raised from here, so it can appear only on the first
        // initialization, and only when the Util flag is set.
        if (Util.IsMessageNoShowResolutionFail)
        {
            Util.ShowMessageResolutionFail();
        }
    }

    /// <summary>
    /// Resets both panels to x 0, y 1200, z -3; MakeBriefingsActive calls it whenever the briefings
    /// are deactivated.
    /// </summary>
    void InitPositions()
    {
        Vector3 v3 = _briefing.transform.localPosition;
        v3.x = 0;
        v3.y = 1200;
        v3.z = -3;
        _briefing.transform.localPosition = v3;

        Vector3 v3f = _finalBriefing.transform.localPosition;
        v3f.x = 0;
        v3f.y = 1200;
        v3f.z = -3;
        _finalBriefing.transform.localPosition = v3f;
    }

    public void ShowBriefing()
    {
        InitBriefing();
        InitTitle();
        InitTasks();
        PlaySlideDown(_briefing);
        ShowBack();
        // The text is set after the slide animation starts; SetLines wraps it to a width of 440.
        _briefingText.text = LocalizationManager.GetInstance().Get(Application.loadedLevelName + ".briefing.start");
        _briefingText.SetLines(440f, true);
    }
    IEnumerator ShowFinalBriefing(float waitTime, LevelInfo savedLevelInfo, float levelTime)
    {
        // Cleared first so that a CloseFinal from an earlier run does not suppress this medal.
        _closed = false;
        // The medal stays invisible until ShowMedal fades it in.
        _medal.colorAlpha = 0f;
        LevelConfig level = ConfigManager.GetInstance().GetLevel(Application.loadedLevelName);
        // A blank LevelConfig keeps InitInfo from receiving null when the level has no config
        // entry.
        if (level == null)
        {
            level = new LevelConfig();
        }
        // PauseControl stays off until SendStartMessagess turns it back on.
        SelectionManager.GetInstance().PauseControl = false;
        yield return new WaitForSeconds(waitTime);
        ShowBack();
        InitFinalTitle();
        InitAdvice();

        InitInfo(savedLevelInfo, levelTime, level);
        PlaySlideDown(_finalBriefing);
        // Can only be true here if CloseFinal ran during the wait above.
        if (!_closed)
        {
            StartCoroutine(ShowMedal());
        }
    }
    IEnumerator ShowMedal()
    {
        AnimationEffects effects = AnimationEffects.GetInstance();
        yield return new WaitForSeconds(1f);
        if (!_closed)
        {
            // The star trail runs from the fixed point (-400, 400) to the medal's world position.
            effects.ShowStarTrack(new Vector2(-400f, 400f), new Vector2(_medal.gameObject.transform.position.x, _medal.gameObject.transform.position.y));
            yield return new WaitForSeconds(2f);

            if (!_closed)
            {
                _medal.spriteId = ActionMenu.GetInstance().GetMedal();

                AudioManager.GetInstance().PlaySound("SoundBriefing");
                effects.FadeChangeSprite(0f, 1f, 0.7f, _medal.gameObject);
            }
        }
    }

    public static BriefingManager GetInstance()
    {
        return _instance;
    }

    public void Close()
    {
        // Fades the backdrop out over 0.8 s and slides the start panel up; the level itself is
        // started only when a MainBuilding instance exists.
        AnimationEffects.GetInstance().FadeChangeSprite(1f, 0f, 0.8f, _briefingBack);
        Animation anim = _briefing.GetComponent<Animation>();
        anim.Play("BriefingSlideUp");
        if (MainBuilding.GetInstance() != null)
        {
            TaskManager tmInstance = TaskManager.GetInstance();
            tmInstance.StartLevel();

            TaskGroup tg = tmInstance.GetCurrentTaskGroup();
            if (tg != null)
            {
                tg.HightLightTasks();
            }
            // With these delays the start monolog appears 1 s after Close and the start messages
            // follow at 1.3 s.
            StartCoroutine(ShowStartText(1f));
            StartCoroutine(SendStartMessagess(1.3f));
        }
    }

    IEnumerator SendStartMessagess(float wait)
    {
        yield return new WaitForSeconds(wait);
        if (TutorialManager.GetInstance() != null)
        {
            TutorialManager.GetInstance().SendMessage("OnResourceUpdate", ResourceManager.ResourceType.WORKER);
        }
        // Runs after the 0.8 s fade from Close has finished, so the backdrop is moved away only
        // once it is transparent.
        HideBack();
        PauseManager.GetInstance().enabled = true;
        SelectionManager.GetInstance().PauseControl = true;
        yield return 0;
    }

    public void CloseFinal()
    {
        _closed = true;
        AnimationEffects.GetInstance().FadeChangeSprite(1f, 0f, 0.5f, _briefingBack);
        Animation anim = _finalBriefing.GetComponent<Animation>();
        anim.Play("BriefingSlideUp");
        HideBack();
        _medal.gameObject.SetActiveRecursively(false);
    }

    public void MakeBriefingsActive(bool flag)
    {
        InitBriefing();
        // Both panels share one flag: false resets their positions, and true also opens the start
        // briefing.
        _briefing.SetActiveRecursively(flag);
        _finalBriefing.SetActiveRecursively(flag);

        if (!flag)
        {
            InitPositions();
        }

        if (flag)
        {
            ShowBriefing();
        }
    }

    private void InitTitle()
    {
        _titleKey = ConfigManager.GetLevelTitle(Application.loadedLevelName);
        _title.text = LocalizationManager.GetInstance().Get(_titleKey);
        _title.Commit();
    }
    private void InitFinalTitle()
    {
        _titleKey = ConfigManager.GetLevelTitle(Application.loadedLevelName);
        _finalTitle.text = LocalizationManager.GetInstance().Get(_titleKey);
        _finalTitle.Commit();
    }

    private void InitTasks()
    {
        // Resets the scales on every call so a previous, taller task list does not leave the
        // background stretched.
        Vector3 vScale = new Vector3(1, 1, 1);
		Vector3 vButton = new Vector3(0, -372.6882f, -1);
		_bgWin.scale = vScale;
        vScale.x = 1.1f;
        vScale.y = 1.6f;
        _bgText.scale = vScale;
        // Shows empty text when no TaskManager exists.
        string text = TaskManager.GetInstance() != null ? TaskManager.GetInstance().GetTasksAsText() : string.Empty;
        _taskText.text = text;
        _taskText.SetLines(392.4946f, false);

        float sizeX, sizeY;
        _taskText.CalcSize(out sizeX, out sizeY);
		var startSpriteSizeY = 145f;
		var needSpriteSizeY = sizeY + 40f;

		// The background only grows when the text needs more than 145 units. For example, sizeY
		// 200 gives 240, raised to 340. The text background then gets y scale 340/145 ≈ 2.34, the
		// window gets (300+340-145)/410 ≈ 1.21, and the button moves to the text's y minus 440. In
		// this branch the window also takes the x scale of 1.1.
		if (startSpriteSizeY < needSpriteSizeY)
		{
			needSpriteSizeY = needSpriteSizeY + 100f;
			vScale.y = needSpriteSizeY / startSpriteSizeY;
			_bgText.scale = vScale;

			vScale.y = (300 + needSpriteSizeY - startSpriteSizeY) / 410;
			_bgWin.scale = vScale;

			vButton.y = _taskText.transform.localPosition.y - sizeY - 240;
		}

		_briefing.transform.FindChild("Button").localPosition = vButton;
    }

    private void InitInfo(LevelInfo savedLevelInfo, float levelTime, LevelConfig level)
    {
        // With no saved record, the best time shown is this run's time.
        float bestTime = savedLevelInfo == null ? levelTime : savedLevelInfo.BestTime;

        _infoYourTime.text = LocalizationManager.GetInstance().Get("final.briefing.score.your.time") + " " + ResourceHint.floatToTime(levelTime);
        _infoYourTime.SetLines(392.4946f, false);

        _infoBestTime.text = LocalizationManager.GetInstance().Get("final.briefing.score.best.time") + " " + ResourceHint.floatToTime(bestTime);
        _infoBestTime.SetLines(392.4946f, false);
    }

    private void InitAdvice()
    {
        _adivice.text = Util.GetAdvice();
        _adivice.SetLines(368.1685f, true);
    }


    /// <summary>
    /// Requires an Animation component holding a clip named BriefingSlideDown on the given panel.
    /// </summary>
    private static void PlaySlideDown(GameObject briefing)
    {
        Animation anim = briefing.GetComponent<Animation>();
        anim.Play("BriefingSlideDown");
    }

    private void ShowBack()
    {
        // Reactivates the backdrop and restores full alpha, undoing the fade-out from Close or
        // CloseFinal.
        _briefingBack.SetActiveRecursively(true);
        var vec = _briefingBack.transform.localPosition;
        vec.x = 0;
        vec.y = 0;
        vec.z = 0;
        _briefingBack.transform.localPosition = vec;
        _briefingBack.GetComponent<tk2dSprite>().colorAlpha = 1;
    }

    private void HideBack()
    {
        // Skips the move when the backdrop has not been found yet.
        if (_briefingBack == null)
            return;

        var vec = _briefingBack.transform.localPosition;
        vec.x = 0;
        vec.y = 0;
        vec.z = 100;
        _briefingBack.transform.localPosition = vec;
    }

    public IEnumerator ShowStartText(float wait)
    {
        string key = Application.loadedLevelName + ".text.start";
        // The text is looked up before the wait, so the key is built from the level that is loaded
        // when the coroutine starts.
        string text = LocalizationManager.GetInstance().Get(key);
        yield return new WaitForSeconds(wait);
        DialogManager.GetInstance().Monolog("gerald_1", text);
        yield return 0;

    }

    public IEnumerator ShowFinalText(LevelInfo savedLevelInfo, float levelTime)
    {
        // Requires a MainBuilding instance. The closing monolog runs for 4 s, and the final
        // briefing opens 0.1 s after that.
        MainBuilding.GetInstance().gameObject.SendMessage("SendHappyWorkers");
        string key = Application.loadedLevelName + ".text.end";
        string text = LocalizationManager.GetInstance().Get(key);
        DialogManager.GetInstance().Monolog("gerald_1", text);
        yield return new WaitForSeconds(4f);

        StartCoroutine(ShowFinalBriefing(0.1f, savedLevelInfo, levelTime));
    }
}
