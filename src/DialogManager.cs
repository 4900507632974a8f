/*
 * Shows task dialogs and single-line monologs in speech bubbles built from a prefab, one line at a
 * time. Dialog and Monolog turn their texts into a queue of DialogItem lines. If a conversation is
 * already running, the new queue is parked with its own bubble in a DialogContainer queue instead.
 * Talk shows the next line each time it is called, from the starting call or from
 * SkipCurrentMessage, and pauses the task timer while doing so. When the lines run out,
 * StopTalking destroys the bubble, restarts the timer and starts the next parked conversation; if
 * none is parked, it shows tutorial pointers or tells the tutorial to continue. The static
 * instance is set in Awake, so GetInstance returns null before that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gui;
using UnityEngine;

/// <summary>
/// Диалоги
/// </summary>
public class DialogManager : MonoBehaviour
{
    /// <summary>
    /// Passed as the width argument to LocalizationManager.Get when the bubble text is filled in.
    /// </summary>
    private const int NumberOfCharactersPerLine = 30;
    /// <summary>
    /// While false, Dialog and Monolog return at once; Hide only hides the Dialog object while this
    /// is true.
    /// </summary>
    public bool IsEnabled;

    /// <summary>
    /// Overwritten in Start from the config key game.dialog.delay; nothing else in this class reads
    /// it.
    /// </summary>
    public float secondsPerDialog = 15;
    /// <summary>
    /// Bubbles for lines with IsLeft true go here, the others to positionOfRight; new bubbles are
    /// also created hidden at the left position.
    /// </summary>
    public Vector3 positionOfLeft;
    public Vector3 positionOfRight;

    private static DialogManager instance;
    // соседний диалог
    GameObject dialog;

    /// <summary>
    /// Parked conversations (DialogContainer), queued while another one is running and started in
    /// order by StopTalking.
    /// </summary>
    Queue _dialogItems = new Queue(5);

    /// <summary>
    /// Lines of the running conversation; Talk takes one per call.
    /// </summary>
    private Queue textQueue = new Queue(5);

    // префаб с диалогом
    UnityEngine.Object dialogItemPrefab;

    //если true то в данный момент уже идёт диалог и необходимо добавить в очередь на диалог
    bool IsTalking;

    /// <summary>
    /// Bubble of the running conversation; each conversation gets its own instance, destroyed when
    /// it ends.
    /// </summary>
    GameObject _dialogItem;

    /// <summary>
    /// Monolog sets this to false when it gets pointer objects and to true when it gets none;
    /// StopTalking shows the pointers only while it is false, then sets it back to true so they are
    /// shown once.
    /// </summary>
    private bool _sendPointers = true;
    /// <summary>
    /// NPC of the running conversation; its action marker is removed when the conversation ends.
    /// </summary>
    BaseNpc npc;
    /// <summary>
    /// Objects the tutorial pointers aim at, replaced by each Monolog call and read by TestObject
    /// and SkipCurrentMessage.
    /// </summary>
    GameObject[] _pointersObjects;

    void Awake()
    {
        // Registered before anything else so GetInstance works for other objects from their Start
        // onwards.
        instance = this;
        dialog = GameObject.Find("Dialog");
        dialogItemPrefab = Resources.Load("Story/DialogItem");

        Hide();
    }
    
    void Start()
    {
        GetConfig();
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(positionOfLeft, "typeicon.png");
        Gizmos.DrawIcon(positionOfRight, "typeicon.png");
    }

    public void Hint(string leftCharSprite, string leftCharMsg)
    {
        // A hint is a monolog with no pointer objects.
        Monolog(leftCharSprite, leftCharMsg);
    }

// убираем диалоги
    public void Hide()
    {
        // The current bubble is hidden even when IsEnabled is false; the Dialog object is hidden
        // only while enabled and still active.
        if (_dialogItem != null)
        {
            _dialogItem.SetActiveRecursively(false);
        }
        if (!IsEnabled || dialog == null || !dialog.active)
        {
            return;
        }
        dialog.SetActiveRecursively(false);
    }

    /// <summary>
    /// Returns quietly when disabled, when either object is missing, when the target has no
    /// BaseNpc, or when the NPC has no active task; the talk animation still plays in that last
    /// case.
    /// </summary>
    public void Dialog(GameObject hero, GameObject target)
    {
        if (!IsEnabled)
        {
            return;
        }
        if (hero == null || target == null)
        {
            return;
        }
        BaseNpc npc = target.GetComponent<BaseNpc>();
        if (npc == null)
        {
            return;
        }

        PlayTalkAnimation(hero, target);

        TaskNpc task = npc.GetActiveTask();
        if (task == null)
        {
            return;
        }

        string[] npcTexts = task.npcTexts;
        string[] heroTexts = task.heroTexts;
        string npcSprite = npc.portretSprite;
        string heroSprite = task.rightPortret;

        if (IsTalking)
        {
            //Если диалоговое окно уже открыто, то добавляем в очередь на другой персонаж
            _dialogItems.Enqueue(new DialogContainer(CreateDialogQueue(heroSprite, heroTexts, npcSprite, npcTexts, task.isNpcTalkFirst), CreateDialogItem()) { npc = npc });
            return;
        }
     
        //иначе создаем и запускаем диалоги
        this.npc = npc;
        textQueue = CreateDialogQueue(heroSprite, heroTexts, npcSprite, npcTexts, task.isNpcTalkFirst);
        _dialogItem = CreateDialogItem();
        IsTalking = true;
        Talk();
    }

    /// <summary>
    /// Interleaves the two speakers by index, the first speaker chosen by isNpcTalkFirst, and skips
    /// empty or missing lines. Example: npcTexts {a, b}, heroTexts {x}, isNpcTalkFirst true gives
    /// a, x, b. NPC lines go on the left when the NPC talks first and the hero's lines on the
    /// right, with the sides swapped otherwise. Both arrays must be non-null.
    /// </summary>
    private Queue CreateDialogQueue(string heroSprite, string[] heroTexts, string npcSprite, string[] npcTexts, bool isNpcTalkFirst)
    {
        int numOfDialogLines = Math.Max(heroTexts.Length, npcTexts.Length);

        Queue textQueue = new Queue(6);

        for (int talkItem = 0; talkItem < numOfDialogLines; talkItem++)
        {
            string npcText = talkItem >= npcTexts.Length ? string.Empty : npcTexts[talkItem];
            string heroText = talkItem >= heroTexts.Length ? string.Empty : heroTexts[talkItem];
            DialogItem npcDialogItem = new DialogItem(npcSprite, npcText, isNpcTalkFirst);
            DialogItem heroDialogItem = new DialogItem(heroSprite, heroText, !isNpcTalkFirst);

            if (isNpcTalkFirst)
            {
                if (npcText.Length > 0)
                {
                    textQueue.Enqueue(npcDialogItem);
                }
                if (heroText.Length > 0)
                {
                    textQueue.Enqueue(heroDialogItem);
                }
            }
            else
            {
                if (heroText.Length > 0)
                {
                    textQueue.Enqueue(heroDialogItem);
                }
                if (npcText.Length > 0)
                {
                    textQueue.Enqueue(npcDialogItem);
                }
            }
        }
	    return textQueue;
    }

    /// <summary>
    /// Выводим одну реплику как подсказку
    /// </summary>
    /// <param name="spriteId"></param>
    /// <param name="monologText"></param>
    public void Monolog(string spriteId, string monologText)
    {
        // Passing null means no pointers are shown after this monolog.
        Monolog(spriteId, monologText, null);
    }

    /// <summary>
    /// Выводим одну реплику как подсказку, с информацией о том, где нужно включить указатель
    /// </summary>
    /// <param name="spriteId"></param>
    /// <param name="monologText"></param>
    /// <param name="gos"></param>
    public void Monolog(string spriteId, string monologText, GameObject[] gos)
    {
        if (!IsEnabled)
        {
            return;
        }

        // Set even when this monolog is only queued, so it replaces the pointer targets of any
        // monolog still waiting.
        _pointersObjects = gos;
        _sendPointers = (gos == null);//Если массив пойнтеров нал, значит нужно включать, когда диалоговое окно закроется
        string[] npcTexts = new[] { monologText };

        // создаем и запускаем диалоги
        if (IsTalking)
        {
            //Если диалоговое окно уже открыто, то добавляем в очередь на другой персонаж
            _dialogItems.Enqueue(new DialogContainer(CreateDialogQueue(spriteId, npcTexts, string.Empty, new string[0], false), CreateDialogItem()));
            return;
        }

        //иначе создаем и запускаем диалоги
        textQueue = CreateDialogQueue(spriteId, npcTexts , string.Empty , new string[0], false);
        _dialogItem = CreateDialogItem();
        IsTalking = true;
        Talk();
    }

    /// <summary>
    /// Проверяем уже не трогал ли игрок данный объект
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public bool TestObject(GameObject go)
    {
        if (_pointersObjects == null)
        {
            return true;
        }
        if(_pointersObjects.Length == 0)
        {
            return true;
        }

        for (int i = 0; i < _pointersObjects.Length; i++)
        {

            if (go == _pointersObjects[i] || _pointersObjects[i] == null)
            {
                _pointersObjects = null;
                TutorialTask.DestroyPointers();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Advances one line per call. It stops the main building hint, then either shows the next
    /// non-empty line in the current bubble (hidden first, then re-shown and re-laid out) or ends
    /// the conversation when the queue is empty. Afterwards, if exactly one line is left and it is
    /// empty, that line is dropped, so the next call ends the conversation instead of showing
    /// nothing.
    /// </summary>
    void Talk()
    {
		if (MainBuilding.GetInstance () != null) {
			MainBuilding.GetInstance ().StopHint ();
		}
        if (textQueue.Count > 0)
        {
            DialogItem talkItem = (DialogItem)textQueue.Dequeue();

            if (TaskManager.GetInstance() != null)
            {
                // Paused on every line; time restarts only in StopTalking.
                TaskManager.GetInstance().StopTime();
            }

            //Игнорируем пустые строки
            if (!string.IsNullOrEmpty(talkItem.Text) && _dialogItem != null)
            {
                _dialogItem.SetActiveRecursively(false);
                ShowDialogItem(_dialogItem, talkItem.Text, talkItem.IsLeft, talkItem.SpriteId);
            }
        }
        else 
        {
            //Окончание диалога
            StopTalking();
        }

        // пропускаем пустой ответ героя
        if (textQueue.Count == 1)
        {
            DialogItem nextDialogItem = (DialogItem)textQueue.Peek();
            if (string.IsNullOrEmpty(nextDialogItem.Text))
            {
                textQueue.Dequeue();
            }
        }
    }

    /// <summary>
    /// The IsTalking guard makes repeat calls do nothing. The bubble is destroyed, time restarted
    /// and the marker removed first; then only one of three follow-ups runs: the next parked
    /// conversation, the pending pointers, or the tutorial's OnContinue.
    /// </summary>
    void StopTalking()
    {
        if (!IsTalking)
        {
            return;
        }
        IsTalking = false;

        Destroy(_dialogItem);
        if (TaskManager.GetInstance() != null)
        {
            TaskManager.GetInstance().StartTime();
        }
        if (SelectionManager.GetInstance() != null && npc != null)
        {
            SelectionManager.GetInstance().RemoveActionMarker(npc.gameObject);
        }
        if (_dialogItems.Count > 0)
        {
            // The parked conversation brings the bubble created when it was queued; parked
            // monologs carry no NPC, so npc becomes null.
            DialogContainer dict = (DialogContainer)_dialogItems.Dequeue();
            textQueue = dict.textQueue;
            _dialogItem = dict.dialogItem;
            npc = dict.npc;
            IsTalking = true;
            Talk();
        }
        //Включаем пойнтеры, если это необходимо
        else if(_pointersObjects != null && !_sendPointers)
        {
            TutorialTask.ShowPointers(_pointersObjects);
            _sendPointers = true;
        }
        //Если туториал мода, разрешаем двигаться дальше
        else if (TutorialManager.GetInstance() != null)
        {
            // OnContinue is sent with 0.6f as its argument.
            TutorialManager.GetInstance().SendMessage("OnContinue", 0.6f);
        }
    }

    /// <summary>
    /// A parked conversation: its line queue, its hidden pre-created bubble and, for Dialog, its
    /// NPC.
    /// </summary>
    class DialogContainer
    {
        public Queue textQueue;
        public GameObject dialogItem;
        public BaseNpc npc;
        public DialogContainer(Queue textQueue, GameObject dialogItem)
        {
            this.textQueue = textQueue;
            this.dialogItem = dialogItem;
        }
    }

    /// <summary>
    /// One line: the portrait sprite name, the text key passed to localization, and the side it is
    /// shown on.
    /// </summary>
    class DialogItem
    {
        public string SpriteId;
        public string Text;
        public bool IsLeft;

        public DialogItem(string spriteId, string text, bool isLeft)
        {
            SpriteId = spriteId;
            Text = text;
            IsLeft = isLeft;
        }
    }


    /// <summary>
    /// Activates the bubble, fills the text from the localized message and commits the mesh before
    /// SetLines, sets the portrait by sprite name, then sizes and flips the bubble for its side.
    /// </summary>
    void ShowDialogItem(GameObject dialogItem, string message, bool isLeft, string character)
    {
        if (message == null || dialogItem == null)
        {
            return;
        }


        dialogItem.SetActiveRecursively(true);

        GameObject message_holder = dialogItem.transform.FindChild("text_background").gameObject;
        GameObject message_text = message_holder.transform.FindChild("text").gameObject;
        tk2dTextMesh messageText = message_text.GetComponent<tk2dTextMesh>();
        messageText.text = LocalizationManager.GetInstance().Get(message, NumberOfCharactersPerLine);
        messageText.Commit();
        messageText.SetLines(300, true);

        GameObject characterIcon = dialogItem.transform.FindChild("character").gameObject;
        tk2dSprite char_sprite = characterIcon.GetComponent<tk2dSprite>();
        char_sprite.spriteId = char_sprite.GetSpriteIdByName(character);

        SetDialogItemPositionAndRotation(dialogItem, isLeft);
    }

    /// <summary>
    /// Called for every Dialog and Monolog, including queued ones, so each conversation owns a
    /// separate bubble.
    /// </summary>
    GameObject CreateDialogItem()
    {
        GameObject dialogItem = (GameObject)Instantiate(dialogItemPrefab);
        dialogItem.transform.position = positionOfLeft;
        dialogItem.SetActiveRecursively(false);
        return dialogItem;
    }

    /// <summary>
    /// Background scale is reset to 1 before measuring, so the renderer bounds are those of the
    /// unscaled sprite. Width scale = (text width + padding) / (background width - 80); for
    /// example, text 300 wide on the left (padding 40) with a 420-wide background gives 340 / 340 =
    /// 1. The bubble is mirrored when the sign of its x scale does not match the side (positive for
    /// left, negative for right), and the text mesh gets the same scale to cancel its parent's
    /// mirror for the text. It is then offset to x + 50 or 50.
    /// </summary>
    void SetDialogItemPositionAndRotation(GameObject dialogItem, bool isLeft)
    {
        dialogItem.transform.position = isLeft ? positionOfLeft : positionOfRight;

        Vector3 scale = new Vector3(1, 1, 1);

        GameObject message_holder = dialogItem.transform.FindChild("text_background").gameObject;
        GameObject message_text = message_holder.transform.FindChild("text").gameObject;

        tk2dTextMesh messageText = message_text.GetComponent<tk2dTextMesh>();
        tk2dSprite textBackground = message_holder.GetComponent<tk2dSprite>();

        textBackground.scale = scale;
        messageText.transform.localScale = scale;

        float x, y;
        messageText.CalcSize(out x, out y);

        int padding = isLeft ? 40 : 50;
        scale.x = (x + padding) / (message_holder.transform.renderer.bounds.size.x - 80);
        scale.y = (y) / (message_holder.transform.renderer.bounds.size.y - 80);
        textBackground.scale = scale;

        scale = dialogItem.transform.localScale;
        if (isLeft && scale.x < 0 || !isLeft && scale.x > 0)
        {
            scale.x = -scale.x;
            dialogItem.transform.localScale = scale;
            messageText.transform.localScale = scale;

            Vector3 topPosition = messageText.transform.localPosition;

            if (scale.x < 0)
            {
                topPosition.x = (x + 50);
            }
            else
            {
                topPosition.x = 50;
            }
            topPosition.y = 0;

            messageText.transform.localPosition = topPosition;
        }
    }

    public static DialogManager GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Возвращает true пока идет диалог. Нужна для запрета реплик у всех персонажей
    /// </summary>
    /// <returns></returns>
    public bool IsStillTalking()
    {
        return IsTalking;
    }

    /// <summary>
    /// Вернет true, если в данный момент мы отображаем монолог с пойнтерами, false в остальных случаяхю
    /// </summary>
    /// <returns></returns>
    public bool SkipCurrentMessage()
    {
        if(IsTalking)
        {
            Talk();
        }
        return _pointersObjects != null && _pointersObjects.Length > 0;
    }

    /// <summary>
    /// Each side plays a talk_ clip facing the other; both objects need a tk2dAnimatedSprite.
    /// </summary>
    private static void PlayTalkAnimation(GameObject hero, GameObject target)
    {
        string heroAnimationClipName = AnimationEffects.GetInstance().GetClipNameWithDirection("talk_", hero, target);
        string npcAnimationClipName = AnimationEffects.GetInstance().GetClipNameWithDirection("talk_", target, hero);

        hero.GetComponent<tk2dAnimatedSprite>().Play(heroAnimationClipName);
        target.GetComponent<tk2dAnimatedSprite>().Play(npcAnimationClipName);
    }

    private void GetConfig()
    {
        secondsPerDialog = ConfigManager.GetInstance().GetFloatGameParam("game.dialog.delay", secondsPerDialog);
    }
}
