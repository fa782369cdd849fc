/*
 * Drives the dialogue choice buttons with menu input. ActivateChoiceBtns plays the appear
 * animation, then after 0.45 s selects the first button and enables input. MakeActive sets
 * btnsSet, and after btnInteractivityDelay of real time sets btnsActive, which every input handler
 * requires. Up and down, from actions or the scroll axis, move the selection only when twoChoices
 * is set and the neighbouring button is active. Confirm plays a select animation, disables input
 * and after 0.5 s runs the chosen button's event and onClick. HideButtons arranges for the next
 * click to hide every button through DisplayButtons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class UIDialogueButtonList : MonoBehaviour
{
    [SerializeField]
    [Range(0, 1)]
    private float btnInteractivityDelay;

    [HideInInspector] public bool btnsSet;
    [HideInInspector] public bool btnsActive;
    /// <summary>
    /// Indexes dialogueButtons and dialogueBtnScript in parallel, so both lists must stay in the
    /// same order.
    /// </summary>
    [HideInInspector] private int selectedBtnIndex;

    [HideInInspector] public bool twoChoices;

    [SerializeField] private List<Button> dialogueButtons = new List<Button>();
    public List<Button> DialogueButtons
    {
        get { return dialogueButtons; }
        set { dialogueButtons = value; }
    }

    private List<UIDialogueBtn> dialogueBtnScript = new List<UIDialogueBtn>();
    public List<UIDialogueBtn> DialogueButtonsScript
    {
        get { return dialogueBtnScript; }
        set { dialogueBtnScript = value; }
    }

    private MenuInputActions controls;
    private Animator anim;
    private SceneController sceneScript;

    private void Awake()
    {
        GameObject mainParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = mainParent.GetComponent<SceneController>();

        // Every button needs a UIDialogueBtn component; the script list is built in button order
        // so one index addresses both.
        foreach (Button btn in dialogueButtons)
            dialogueBtnScript.Add(btn.GetComponent<UIDialogueBtn>());

        btnsActive = false;
        anim = GetComponent<Animator>();

        //Inputs
        controls = new MenuInputActions();
        controls.menu.up.performed += ctx => InputAction_Up();
        controls.menu.down.performed += ctx => InputAction_Down();
        controls.menu.confirm.performed += ctx => InputAction_Confirm();
        controls.menu.skip.performed += ctx => InputAction_Skip();
    }

    private void OnEnable()
    {
        // The selection resets to the first button; its frame is left as is because
        // Coroutine_Appear selects it.
        selectedBtnIndex = 0;

        //Deselect secondary buttons
        for (int u = 0; u < dialogueBtnScript.Count; u++)
        {
            if (u == 0)
                continue;
            dialogueBtnScript[u].Select(false);
        }
    }

    private void OnDisable()
    {
        // Stops the actions from firing while the list is inactive.
        controls.Disable();
    }

    private void Update()
    {
        if (!btnsActive)
            return;

        Vector2 scrollVal = GetScrollValue();
        // Scroll is polled every frame, so holding it past the threshold moves one step per frame
        // until the end of the list.
        if (scrollVal == Vector2.up)
            InputAction_Up();
        else if (scrollVal == Vector2.down)
            InputAction_Down();
    }

    public Vector2 GetScrollValue()
    {
        float axisY = controls.menu.scroll.ReadValue<float>();
        // A dead zone of 0.1, e.g. 0.05 returns zero and 0.3 returns up.
        if (axisY > 0.1f)
            return Vector2.up;
        else if (axisY < -0.1f)
            return Vector2.down;

        return Vector2.zero;
    }

    private void InputAction_Up()
    {
        if (!btnsActive)
            return;

        if (!twoChoices)
            return;

        if (sceneScript.uiController.paused)
            return;

        // At index 0 there is no wrap-around; the press is ignored.
        if (selectedBtnIndex - 1 < 0)
            return;
        // Never moves the selection onto a hidden button.
        if (!dialogueButtons[selectedBtnIndex - 1].gameObject.activeInHierarchy)
            return;

        selectedBtnIndex--;

        //Select Button
        foreach (UIDialogueBtn btn in dialogueBtnScript)
            btn.Select(false);
        dialogueBtnScript[selectedBtnIndex].Select(true);

        //Play sfx
        sceneScript.soundScript.Play_UI_DialogueChoice_Change();
    }

    private void InputAction_Down()
    {
        if (!btnsActive)
            return;

        if (!twoChoices)
            return;

        if (sceneScript.uiController.paused)
            return;

        if (selectedBtnIndex + 1 >= dialogueButtons.Count)
            return;
        if (!dialogueButtons[selectedBtnIndex + 1].gameObject.activeInHierarchy)
            return;

        selectedBtnIndex++;

        //Select Button
        foreach (UIDialogueBtn btn in dialogueBtnScript)
            btn.Select(false);
        dialogueBtnScript[selectedBtnIndex].Select(true);

        //Play sfx
        sceneScript.soundScript.Play_UI_DialogueChoice_Change();
    }

    private void InputAction_Confirm()
    {
        if (!btnsActive)
            return;

        if (sceneScript.uiController.paused)
            return;

        // Confirm is ignored while the cinematic controller is on cooldown, still running dialogue
        // or holding a dialogue to read.
        if (sceneScript.cinematicController.inputConfirm_OnCooldown)
            return;

        if (sceneScript.cinematicController.dialogueIsRunning)
            return;

        if (sceneScript.cinematicController.readDialogue != null)
            return;

        // Buttons - Play Effect
        btnsSet = false;
        btnsActive = false;
        // Trigger names follow the index, e.g. index 1 gives "select_1".
        anim.SetTrigger("select_" + selectedBtnIndex.ToString());
        StartCoroutine(Coroutine_Confirm()); //Wait for button animation to trigger
        controls.Disable();

        //Play sfx
        sceneScript.soundScript.Play_UI_DialogueChoice_Select();
    }

    IEnumerator Coroutine_Confirm()
    {
        //  Wait for animation before resuming
        yield return new WaitForSeconds(0.5f);

        // The event runs before onClick; onClick may include the DisplayButtons(false) listener
        // added by HideButtons, which then hides the buttons and removes those listeners.
        sceneScript.cinematicController.playerChoiceRewarded = dialogueBtnScript[selectedBtnIndex].InvokeEvent();
        dialogueButtons[selectedBtnIndex].onClick.Invoke();
        BackgroundActivate(false);
    }

    private void InputAction_Skip()
    {
        // Skipping works only with the cheat setting on, which is read from the save on every
        // press.
        if (!SaveSystem.Load_Settings_General().cheatOn)
            return;

        if (!btnsActive)
            return;

        if (sceneScript.uiController.paused)
            return;

        // Buttons - Play Effect
        btnsSet = false;
        btnsActive = false;
        anim.SetTrigger("select_" + selectedBtnIndex.ToString());
        // Unlike confirm, no button event or onClick runs; the cinematic is ended directly.
        BackgroundActivate(false);

        //End cinematic
        sceneScript.cinematicController.EndCinematic();
    }

    public void ActivateChoiceBtns()
    {
        anim.SetTrigger("appear");
        // The appear wait uses game time, while MakeActive's delay uses real time.
        StartCoroutine(Coroutine_Appear());
    }

    IEnumerator Coroutine_Appear()
    {
        //  Wait for animation before displaying buttons
        yield return new WaitForSeconds(0.45f);

        //Select first btn
        dialogueBtnScript[0].Select(true);

        controls.Enable();
    }

    public void BackgroundActivate(bool state)
    {
    }

    public void HideOnClick()
    {
        HideButtons();
    }

    public void HideButtons()
    {
        controls.Disable();

        //Have the buttons hide themselves when clicked
        for (int b = 0; b < dialogueButtons.Count; b++)
        {
            dialogueButtons[b].onClick.AddListener(() => DisplayButtons(false));
        }

        //Deselect buttons
        selectedBtnIndex = 0;
        foreach (UIDialogueBtn btn in dialogueBtnScript)
            btn.Select(false);

        //Disable background
        BackgroundActivate(false);
    }

    public void DisplayButtons(bool isDisplayed)
    {
        for (int b = 0; b < dialogueButtons.Count; b++)
        {
            dialogueButtons[b].gameObject.SetActive(isDisplayed);
            // RemoveAllListeners removes only listeners added in code, not ones set up in the
            // inspector.
            dialogueButtons[b].onClick.RemoveAllListeners();
        }

        btnsActive = isDisplayed;
    }

    public void MakeActive()
    {
        btnsSet = true;
        StartCoroutine(MakeActiveCoroutine());
    }

    IEnumerator MakeActiveCoroutine()
    {
        // Real time, so the delay also ends while the time scale is zero.
        yield return new WaitForSecondsRealtime(btnInteractivityDelay);
        btnsActive = true;
    }
}
