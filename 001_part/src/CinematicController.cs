using Febucci.UI;
using Febucci.UI.Effects;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Drives one cutscene at a time: reads VIDE nodes, binds each line to a speaker's dialogue box,
/// types it out, and offers two-way choices that award emotion points.
/// </summary>
public class CinematicController : MonoBehaviour
{
    public bool cinematicInTheBeginning;
    public bool inCinematic;

    [SerializeField] [Range(0f, 0.25f)] private float waitTimeOnTyping;

    [HideInInspector] public string phoneSpeaker;

    private Enemy speakerEnemy;
    private NPC speakerNpc;

    [SerializeField] private string speakerID = "";
    private string speakerVisual = "";

    public DialogueData dialogueData;
    public VIDE_Data.VD2 vdData;
    public VIDE_Data.VD2.NodeData nodeData;
    public bool allowSkip = false;
    public float cansChangeTimeAfterCinematic;

    [SerializeField] private int cinematicOrder = 1;
    [SerializeField] private int dialogueOrder = 1;

    [SerializeField] private List<Enemy> listPeacefulEnemies = new List<Enemy>();
    private GameObject speakerObj;

    private string scenario = "";


    [HideInInspector] public bool playerChoiceActive;
    [HideInInspector] public bool playerChoiceRewarded;
    [HideInInspector] public bool endingDialogue;
    private bool dialogueIndexNotStarted;
    [HideInInspector] public int customStartNodeIndex;
    [HideInInspector] public bool use_customEndNodeIndex;
    [HideInInspector] public int customEndNodeIndex;

    [HideInInspector] public float cansChangeTimeAfterCinematicCur;


    private bool cinematicStarted;

    [HideInInspector] public bool dialogueIsRunning;
    [HideInInspector] public bool dialogueDisplayed;
    [HideInInspector] public bool inputConfirm_OnCooldown;
    private int letterCount;

    [HideInInspector] public IEnumerator readDialogue;
    private Coroutine phoneDialogueCoroutine;
    [HideInInspector] public CinematicTrigger cinematicTrigger;


    private MenuInputActions controls;
    private SceneController sceneScript;
    private UIController uiController;


    void Awake()
    {
        sceneScript = GetComponent<SceneController>();

        controls = new MenuInputActions();

        controls.menu.confirm.performed += ctx => InputAction_Confirm(); ;
        controls.menu.skip.performed += ctx => InputAction_Skip();
    }

    void Start()
    {
        uiController = sceneScript.uiController;

        StartCoroutine(AfterStart(1f));
    }

    void OnEnable()
    {
        controls.Enable();
    }

    void OnDisable()
    {
        controls.Disable();
    }

    private void InputAction_Confirm()
    {
        if (inputConfirm_OnCooldown)
        {
            return;
        }
        if (!sceneScript.PreventPlay_IsAllowedToPlay())
        {
            return;
        }
        if (!inCinematic)
        {
            return;
        }
        if (!allowSkip)
        {
            return;
        }
        if (playerChoiceActive || dialogueIndexNotStarted)
        {
            return;
        }
        if (uiController.paused)
        {
            return;
        }
        if (uiController.dialogueParent == null)
        {
            return;
        }
        if (uiController.dialogueParent.textAnimEndDelay_Active)
        {
            return;
        }

        // The cooldown coroutine can only start on an active object; otherwise the flag would stay
        // set and block all further input.
        if (gameObject.activeInHierarchy)
        {
            inputConfirm_OnCooldown = true;
            StartCoroutine(Coroutine_ConfirmCooldown());
        }

        // The first press while text is typing finishes it; the next press moves on.
        if (!uiController.dialogueParent.textAnimActive)
        {
            AdvanceDialogue();
        }
        else
        {
            SkipDialogue();
        }
    }
    /// <summary>
    /// A 0.1 s gap stops one press from both finishing the typewriter and advancing.
    /// </summary>
    private IEnumerator Coroutine_ConfirmCooldown()
    {
        yield return new WaitForSeconds(0.1f);

        inputConfirm_OnCooldown = false;
    }

    private void InputAction_Skip()
    {
        if (inputConfirm_OnCooldown)
        {
            return;
        }
        // Skipping a whole cutscene is only allowed with cheats enabled in the saved settings.
        if (!SaveSystem.Load_Settings_General().cheatOn)
        {
            return;
        }
        if (!sceneScript.PreventPlay_IsAllowedToPlay())
        {
            return;
        }
        if (!inCinematic)
        {
            return;
        }
        if (!allowSkip)
        {
            return;
        }
        if (playerChoiceActive || dialogueIndexNotStarted)
        {
            return;
        }
        if (uiController.paused)
        {
            return;
        }
        if (uiController.dialogueParent == null)
        {
            return;
        }
        if (uiController.dialogueParent.textAnimEndDelay_Active)
        {
            return;
        }

        EndCinematic();
    }


    /// <summary>
    /// Waits in real time, so a paused time scale does not hold back a cutscene set to play at
    /// scene start.
    /// </summary>
    private IEnumerator AfterStart(float beginTime)
    {
        yield return new WaitForSecondsRealtime(beginTime);
        if (cinematicInTheBeginning)
        {
            sceneScript.pScript.EnterCinematic();
            // Without a trigger, the scene's own cinematic begins the dialogue assigned on this object.
            vdData = new VIDE_Data.VD2();
            nodeData = vdData.BeginDialogue(GetComponent<VIDE_Assign>());
            StopCoroutine_ReadDialogue();
            readDialogue = ReadDialogue(true);
            StartCoroutine(readDialogue);
        }
    }


    public void StartCinematic(string scenarioName, VIDE_Assign dataAssign, float waitTime = 0f)
    {
        if (sceneScript == null)
        {
            sceneScript = GetComponent<SceneController>();
        }

        Singleton<UserInput>.Instance.ControlsEnable(false);

        if (phoneDialogueCoroutine != null)
        {
            StopCoroutine(phoneDialogueCoroutine);
            phoneDialogueCoroutine = null;
        }

        StartCoroutine(StartCinematicCoroutine(scenarioName, dataAssign, waitTime));
    }
    private IEnumerator StartCinematicCoroutine(string scenarioName, VIDE_Assign dataAssign, float waitTime = 0f)
    {
        scenario = scenarioName;

        endingDialogue = false;
        playerChoiceRewarded = false;

        inCinematic = true;

        sceneScript.pScript.EnterCinematic();

        VIDE_Data.VD2 newVDData = new VIDE_Data.VD2();

        nodeData = newVDData.BeginDialogue(dataAssign);
        vdData = newVDData;

        if (cinematicTrigger.blackBarOn)
        {
            uiController.BlackBarShow(true);
        }
        // The first line waits until the player has finished any scripted cinematic movement.
        yield return new WaitUntil(() => !sceneScript.pScript.inCinematicMovement);

        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        StopCoroutine_ReadDialogue();
        
        readDialogue = ReadDialogue(true);
        StartCoroutine(readDialogue);
    }

    private IEnumerator ReadDialogue(bool begin = false)
    {
        // Blocks confirm and skip input until the node's actions and waits have run and the line
        // is about to be shown.
        dialogueIndexNotStarted = true;

        if (begin)
        {
            if (customStartNodeIndex != 0)
            {
                nodeData = vdData.SetNode(customStartNodeIndex);
                customStartNodeIndex = 0;
            }
        }
        else if (!begin && !playerChoiceActive)
        {
            nodeData = vdData.Next();
        }

        if (!sceneScript.PreventPlay_IsAllowedToPlay())
        {
            yield return new WaitUntil(() => sceneScript.PreventPlay_IsAllowedToPlay());
        }
        if (sceneScript.pScript.MoveState_Get() == PlayerMoveState.Walk || sceneScript.pScript.MoveState_Get() == PlayerMoveState.Run)
        {
            yield return new WaitUntil(() => sceneScript.pScript.MoveState_Get() != PlayerMoveState.Walk && sceneScript.pScript.MoveState_Get() != PlayerMoveState.Run);
        }

        if (cinematicTrigger != null)
        {
            cinematicTrigger.DialogueIndexActions(nodeData.nodeID);
        }

        // Leaves a one-second pause after a rewarded choice before the next line.
        if (playerChoiceRewarded)
        {
            yield return new WaitForSeconds(1f);
            playerChoiceRewarded = false;
        }

        float waitTime = 0f;

        if (cinematicTrigger != null)
        {
            waitTime = cinematicTrigger.DialogueIndexWait(nodeData.nodeID);
        }

        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        if (!sceneScript.PreventPlay_IsAllowedToPlay())
        {
            yield return new WaitUntil(() => sceneScript.PreventPlay_IsAllowedToPlay());
        }

        dialogueIndexNotStarted = false;

        speakerEnemy = null;
        speakerNpc = null;

        if (!nodeData.isEnd)
        {
            inCinematic = true;
            dialogueDisplayed = false;
            dialogueIsRunning = true;

            speakerVisual = "";

            speakerID = nodeData.tag;
            
            if (nodeData.isPlayer)
            {
                speakerID = "Player";
            }

            // The player's box is left as it was; an empty tag clears the box so no text is shown.
            if (speakerID == "Player")
            {
            }
            else if (speakerID == "")
            {
                uiController.dialogueParent = null;
            }
            else if(speakerID == "Phone")
            {
                uiController.dialogueParent = sceneScript.pScript.hologramPhone.dialogueParent;

                sceneScript.pScript.hologramPhone.SetPortrait(phoneSpeaker);
                sceneScript.pScript.hologramPhone.SetActive(true);
            }
            else
            {
                bool speakerBound = false;
                
                // Speaker lookup order is peaceful enemies, then portal enemies, then NPCs; the
                // first matching speakerID wins.
                foreach (Enemy enemy in listPeacefulEnemies)
                {
                    if(speakerID == enemy.speakerID)
                    {
                        speakerBound = true;
                        uiController.dialogueParent = enemy.eCanvas.dialogueParent;
                        
                        speakerEnemy = enemy;
                        speakerVisual = enemy.speakerVisual;

                        enemy.animScript.Anim_TalkStart();
                        break;
                    }
                }
                
                if (!speakerBound)
                {
                    if (sceneScript.portalScript != null)
                    {
                        foreach (Enemy enemy in sceneScript.portalScript.enemyCheckListScript)
                        {
                            if (speakerID == enemy.speakerID)
                            {
                                speakerBound = true;
                                uiController.dialogueParent = enemy.eCanvas.dialogueParent;

                                speakerEnemy = enemy;
                                speakerVisual = enemy.speakerVisual;

                                enemy.animScript.Anim_TalkStart();
                                break;
                            }
                        }
                    }
                }

                if (!speakerBound)
                {
                    foreach (NPC newNPC in sceneScript.npcList)
                    {
                        if(newNPC == null)
                        {
                            continue;
                        }

                        if (speakerID == newNPC.speakerID)
                        {
                            speakerBound = true;
                            uiController.dialogueParent = newNPC.canvas.dialogueParent;

                            speakerNpc = newNPC;
                            speakerVisual = newNPC.speakerVisual;

                            speakerNpc.Anim_TalkStart();
                            break;
                        }
                    }
                }
            }

            if (uiController.dialogueParent != null)
            {
                uiController.dialogueParent.dialogueBoxText.text = "";

                uiController.dialogueParent?.gameObject.SetActive(true);

                uiController.dialogueParent.dialogueBoxText.color = Constants.ClrEffect_Invisible;
                uiController.dialogueParent.dialogueBoxText.gameObject.SetActive(true);

                if (speakerVisual.Length > 0)
                {
                    if(speakerID != "Player")
                    {
                        if(uiController.dialogueParent.dialogueBoxSpeakerTextItem.GetText() != speakerVisual)
                        {
                            uiController.dialogueParent.dialogueBoxSpeakerTextItem.SetText(speakerVisual);
                        }
                    }
                }
            }

            dialogueIsRunning = true;

            letterCount = 0;

            string newLineText = nodeData.comments[0];

            if (newLineText.Length > 0)
            {
                int startingLettersCount = 30;

                string langName = SaveSystem.Load_Settings_General().lang;

                // Japanese and Chinese text has no spaces to break on, so it skips the space-based
                // wrapping and is split by position further down.
                if (langName == "ja" || langName == "zh-CN" || langName == "zh-TW")
                {
                    startingLettersCount = 17;
                }
                else
                {
                    if (langName == "ru")
                    {
                        startingLettersCount = 25;
                    }

                    // Distribute characters to each line (started with 'startingLettersCount' letters for each line)
                    int nextLetters = startingLettersCount;
                    int insertIndex = 0;

                    // Worked example with 30 letters per line: a break goes at the first space at
                    // or after index 30, tag lengths found in the text so far push that search
                    // further right, and the next search starts 32 characters after the inserted
                    // "<br>".
                    while (nextLetters < newLineText.Length)
                    {
                        // IndexOf returns -1 when no space follows, and 0 cannot be a break point,
                        // so both end the wrapping.
                        int lastSpaceMessageTag = newLineText.IndexOf(' ', nextLetters);

                        if (lastSpaceMessageTag <= 0)
                        {
                            break;
                        }

                        int lineLength = 0;

                        // Each tag found in the current line adds its full length once, however
                        // often it appears, so markup does not count toward the visible width.
                        foreach (string tag in Constants.ListDialogueTags)
                        {
                            if (newLineText.Substring(insertIndex, lastSpaceMessageTag - insertIndex).Contains(tag))
                            {
                                lineLength += tag.Length;
                            }
                        }

                        if (nextLetters + lineLength >= newLineText.Length)
                        {
                            break;
                        }

                        nextLetters += lineLength;

                        lastSpaceMessageTag = newLineText.IndexOf(' ', nextLetters);

                        if (lastSpaceMessageTag <= 0)
                        {
                            break;
                        }

                        // The space is replaced rather than kept, so the break does not leave a
                        // leading space on the next line.
                        newLineText = newLineText.Remove(lastSpaceMessageTag, 1);
                        newLineText = newLineText.Insert(lastSpaceMessageTag, "<br>");

                        insertIndex = lastSpaceMessageTag;

                        // The extra 2 is added to the next search start on top of the per-line
                        // letter count.
                        nextLetters = lastSpaceMessageTag + (startingLettersCount + 2);
                    }
                }

                //Correct newLineText when message tag is placed at the end/start of the string
                if (newLineText[0] == '<')
                {
                    newLineText = newLineText.Insert(0, " ");
                }

                if (newLineText[newLineText.Length - 1] == '>')
                {
                    newLineText = newLineText.Insert(newLineText.Length, " ");
                }

                if(langName == "ja" || langName == "zh-CN" || langName == "zh-TW")
                {
                    // Runs only when no break was already present, so text with its own "<br>" is
                    // left as written.
                    if (newLineText.Length > startingLettersCount && !newLineText.Contains("<br>"))
                    {
                        int nextStartingLetters = startingLettersCount;

                        // The 6 keeps at least a few characters after the last split, and the
                        // 8-character window around each split point moves the split 3 forward
                        // when a tag bracket is near, so a "<br>" never lands inside a tag.
                        while (newLineText.Length > nextStartingLetters + 6)
                        {
                            string newLetterSub = newLineText.Substring(nextStartingLetters - 4, 8);

                            if (newLetterSub.Contains("<") || newLetterSub.Contains(">"))
                            {
                                nextStartingLetters += 3;
                            }
                            else
                            {
                                newLineText = newLineText.Insert(nextStartingLetters, "<br>");
                                nextStartingLetters += startingLettersCount;
                            }
                        }
                    }
                }
            }


            if (uiController.dialogueParent != null)
            {
                uiController.dialogueParent.dialogueBoxText.gameObject.SetActive(true);
                uiController.dialogueParent.dialogueBoxTextAnim.ShowText(newLineText);
            }

            playerChoiceActive = false;

            // An empty line shows nothing to read, so the choice buttons are offered at once.
            if(newLineText.Length <= 0)
            {
                SetChoiceBtns();
            }
            
            dialogueDisplayed = true;
            dialogueIsRunning = false;

            yield return null;

            controls.Enable();

            readDialogue = null;
            yield break;
        }


        // Reached only on an end node; no text is shown and the coroutine stops itself.
        StopCoroutine(readDialogue);
    }

    private void StopCoroutine_ReadDialogue()
    {
        if (readDialogue != null)
        {
            StopCoroutine(readDialogue);
            readDialogue = null;
        }
    }

    /// <summary>
    /// Maps a world position to a point on the canvas measured from its centre; e.g. the screen
    /// centre gives (0, 0). The camera is taken from Camera.main, not from the cam argument.
    /// </summary>
    public static Vector3 GetScreenPosition(Transform transform, Canvas canvas, Camera cam)
    {
        float width = canvas.GetComponent<RectTransform>().sizeDelta.x;
        float height = canvas.GetComponent<RectTransform>().sizeDelta.y;
        float x = Camera.main.WorldToScreenPoint(transform.position).x / Screen.width;
        float y = Camera.main.WorldToScreenPoint(transform.position).y / Screen.height;
        return new Vector3(width * x - width / 2, y * height - height / 2);
    }

    private void SkipDialogue()
    {
        StopCoroutine_ReadDialogue();

        uiController.dialogueParent.dialogueBoxTextAnim.SkipTypewriter();

        dialogueDisplayed = true;
        dialogueIsRunning = false;


        SetChoiceBtns();


        if (speakerEnemy != null)
        {
            speakerEnemy.animScript.Anim_TalkEnd();
        }
        else if (speakerNpc != null)
        {
            speakerNpc.Anim_TalkEnd();
        }
    }


    /// <summary>
    /// Returns true when choice buttons are already set or were just set up, false when the next
    /// node is not a player choice or the custom end node has been reached.
    /// </summary>
    public bool SetChoiceBtns()
    {
        if (uiController.dialogueBoxButtonsScript.btnsSet)
        {
            return true;
        }

        if (speakerEnemy != null)
        {
            speakerEnemy.animScript.Anim_TalkEnd();
        }
        else if (speakerNpc != null)
        {
            speakerNpc.Anim_TalkEnd();
        }

        if (use_customEndNodeIndex)
        {
            if(nodeData.nodeID == customEndNodeIndex)
            {
                return false;
            }
        }

        VIDE_Data.VD2.NodeData nextNodeData = vdData.GetNext(true, false);

        if (nextNodeData.isPlayer && nextNodeData.creferences != null)
        {
            // Confirm input stays off while choices are shown, so only a button click can move the
            // dialogue on.
            controls.Disable();

            uiController.dialogueBoxButtonsScript.MakeActive();

            // Each slot holds 0 for a positive reward, 1 for a negative one, and stays -1 when
            // that choice gives no reward.
            List<int> listRewards = new List<int> { -1, -1, -1 }; //indicates: 0 = positive emotion, 1= negative emotion

            // Only the first two buttons get reward events; with no choice functions every
            // button's event is cleared.
            CinematicTrigger.DialogueIndex_ChoiceFunction choiceFunctions = cinematicTrigger.DialogueIndex_ChoiceActions(nextNodeData.nodeID);

            if(choiceFunctions == null)
            {
                for (int i = 0; i < uiController.dialogueBoxButtonsScript.DialogueButtons.Count; i++)
                {
                    uiController.dialogueBoxButtonsScript.DialogueButtonsScript[i].SetEvent(null);
                }
            }
            else
            {
                for (int i = 0; i < uiController.dialogueBoxButtonsScript.DialogueButtons.Count; i++)
                {
                    // A choice without an emotion keeps no earlier reward event.
                    uiController.dialogueBoxButtonsScript.DialogueButtonsScript[i].SetEvent(null);

                    if (i == 0)
                    {
                        if (choiceFunctions.choice1_Emotion == CurrencyType.EmotionPositive)
                        {
                            listRewards[0] = 0;

                            UnityEvent positiveEvent = new UnityEvent();
                            positiveEvent.AddListener(() => { sceneScript.coinController.EmotionPositive_Increase(choiceFunctions.choice1_relatedObj); });
                            if (choiceFunctions.choice1_Event != null)
                            {
                                positiveEvent.AddListener(() => { choiceFunctions.choice1_Event?.Invoke(); });
                            }

                            uiController.dialogueBoxButtonsScript.DialogueButtonsScript[i].SetEvent(positiveEvent);
                        }
                        else if (choiceFunctions.choice1_Emotion == CurrencyType.EmotionNegative)
                        {
                            listRewards[0] = 1;

                            UnityEvent negativeEvent = new UnityEvent();
                            negativeEvent.AddListener(() => { sceneScript.coinController.EmotionNegative_Increase(choiceFunctions.choice1_relatedObj); });
                            if (choiceFunctions.choice1_Event != null)
                            {
                                negativeEvent.AddListener(() => { choiceFunctions.choice1_Event?.Invoke(); });
                            }

                            uiController.dialogueBoxButtonsScript.DialogueButtonsScript[i].SetEvent(negativeEvent);
                        }
                    }
                    else if (i == 1)
                    {
                        if (choiceFunctions.choice2_Emotion == CurrencyType.EmotionPositive)
                        {
                            listRewards[1] = 0;

                            UnityEvent positiveEvent = new UnityEvent();
                            positiveEvent.AddListener(() => { sceneScript.coinController.EmotionPositive_Increase(choiceFunctions.choice2_relatedObj); });
                            if (choiceFunctions.choice2_Event != null)
                            {
                                positiveEvent.AddListener(() => { choiceFunctions.choice2_Event?.Invoke(); });
                            }

                            uiController.dialogueBoxButtonsScript.DialogueButtonsScript[i].SetEvent(positiveEvent);
                        }
                        else if (choiceFunctions.choice2_Emotion == CurrencyType.EmotionNegative)
                        {
                            listRewards[1] = 1;

                            UnityEvent negativeEvent = new UnityEvent();
                            negativeEvent.AddListener(() => { sceneScript.coinController.EmotionNegative_Increase(choiceFunctions.choice2_relatedObj); });
                            if (choiceFunctions.choice2_Event != null)
                            {
                                negativeEvent.AddListener(() => { choiceFunctions.choice2_Event?.Invoke(); });
                            }

                            uiController.dialogueBoxButtonsScript.DialogueButtonsScript[i].SetEvent(negativeEvent);
                        }
                    }
                }
            }

            uiController.dialogueBoxButtonsScript.DialogueButtons
                = dialogueData.SetButtons(
                    uiController.dialogueBoxButtonsScript.DialogueButtons, 
                    uiController.dialogueBoxButtonsScript.DialogueButtonsScript, 
                    vdData,
                    () => AdvanceDialogue(),
                    listRewards);

            uiController.dialogueBoxButtonsScript.HideOnClick();

            uiController.dialogueBoxButtonsScript.BackgroundActivate(true);

            uiController.dialogueBoxButtonsScript.ActivateChoiceBtns();


            cinematicTrigger.DialogueIndexActions(nextNodeData.nodeID);

            return true;
        }
        else
        {
            return false;
        }
    }

    public void AdvanceDialogue()
    {
        if (endingDialogue)
        {
            return;
        }

        controls.Disable();

        uiController.dialogueParent?.gameObject.SetActive(false);
        sceneScript.pScript.pCanvas.DialogueActivate(false);

        // Moves on while a next node exists or a choice is pending; otherwise the cutscene ends.
        if (!vdData.GetNext(true, false).isEnd || playerChoiceActive)
        {
            if (nodeData != null)
            {
                if (use_customEndNodeIndex)
                {
                    if (nodeData.nodeID == customEndNodeIndex)
                    {
                        EndCinematic();

                        return;
                    }
                }

                speakerID = nodeData.tag;

                StopCoroutine_ReadDialogue();

                dialogueIndexNotStarted = true;
                readDialogue = ReadDialogue();
                StartCoroutine(readDialogue);
                return;
            }
        }

        EndCinematic();
    }

    public void EndCinematic()
    {
        // Set first so that AdvanceDialogue calls arriving during teardown do nothing.
        endingDialogue = true;

        uiController.dialogueBoxButtonsScript.HideButtons();

        uiController.dialogueParent?.dialogueBox.SetActive(false);
        uiController.dialogueParent?.dialogueBoxText.gameObject.SetActive(false);

        uiController.dialogueParent = null;

        sceneScript.pScript.hologramPhone.SetActive(false);

        inCinematic = false;
        // Skipping is turned back on for the next cutscene, whatever this one used.
        allowSkip = true;
        use_customEndNodeIndex = false;
        customEndNodeIndex = 0;
        playerChoiceRewarded = false;

        sceneScript.pScript.ControlEnabled(true);
        sceneScript.pScript.EndCinematic();

        if (cinematicTrigger != null)
        {
            cinematicTrigger.EndCinematicActions();
        }

        if (cinematicTrigger == null || cinematicTrigger.blackBarOn)
        {
            if (cinematicTrigger != null)
            {
                if (!cinematicTrigger.dontCloseBlackBarOnEnd)
                {
                    uiController.BlackBarShow(false);
                }
            }
            else
            {
                uiController.BlackBarShow(false);
            }
        }

        sceneScript.pScript.dontInterruptCrouch = false;

        Singleton<UserInput>.Instance.ControlsEnable(true);
    }



    public void SetNodeData(int nodeID)
    {
        nodeData = vdData.SetNode(nodeID);
    }
}
