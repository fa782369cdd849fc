/*
 * Reacts to the text animator's start and finish of a dialogue line. TextStarted hides the skip
 * arrow, marks the animation active and keeps the text invisible until the end of the frame.
 * TextShowed sets the end-delay flag and, after 0.25 s, asks the cinematic controller to set up
 * choice buttons. If it does, the arrow stays hidden; otherwise the skip arrow appears. The
 * end-delay flag then clears.
 */
using System.Collections;
using Febucci.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogueParent : MonoBehaviour
{
    [Header("Dialogue Box")] public GameObject dialogueBox;
    public TextMeshProUGUI dialogueBoxText;
    public TextAnimatorPlayer dialogueBoxTextAnim;
    public UITextItem dialogueBoxSpeakerTextItem;
    public GameObject arrowSkip;

    [Header("Current Values")] [HideInInspector]
    public bool textAnimActive;

    [HideInInspector] public bool textAnimEndDelay_Active;
    private float delayAfterTextShowed = 0.25f;
    private Coroutine coroutine_DelayAfterTextShowed = null;

    private SceneController sceneController;

    private void Awake()
    {
        GameObject mainParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainParent.GetComponent<SceneController>();
    }

    private void OnEnable()
    {
        arrowSkip.SetActive(false);
    }

    public void TextStarted()
    {
        arrowSkip.SetActive(false);

        textAnimActive = true;
        dialogueBoxText.color = Constants.ClrEffect_Invisible; //Set invisible to prevent deceptive viewing
        StartCoroutine(Coroutine_TextStarted());
    }

    IEnumerator Coroutine_TextStarted()
    {
        // The text stays invisible for one frame before it is shown again.
        yield return new WaitForEndOfFrame();
        dialogueBoxText.color = Constants.ClrEffect_Visible;
    }

    public void TextShowed()
    {
        textAnimEndDelay_Active = true; //Indicates waiting for the arrow animation plus delayAfterTextShowed to pass
        textAnimActive = false;

        // Coroutine
        Coroutine_DelayAfterTextShowed_Start();
    }

    private void Coroutine_DelayAfterTextShowed_Start()
    {
        // Any pending delay is stopped first, so if the text is shown twice in quick succession
        // only one continuation runs.
        Coroutine_DelayAfterTextShowed_Stop();

        coroutine_DelayAfterTextShowed = StartCoroutine(Coroutine_DelayAfterTextShowed());
    }

    private void Coroutine_DelayAfterTextShowed_Stop()
    {
        if (coroutine_DelayAfterTextShowed == null)
            return;

        StopCoroutine(coroutine_DelayAfterTextShowed);
        coroutine_DelayAfterTextShowed = null;
    }

    IEnumerator Coroutine_DelayAfterTextShowed()
    {
        yield return new WaitForSeconds(delayAfterTextShowed);
        TextShowed_Continue();
        // Cleared after finishing so the stop method doesn't act on a coroutine that has already
        // ended.
        coroutine_DelayAfterTextShowed = null;
    }

    private void TextShowed_Continue()
    {
        //Choice mode = Set 2 buttons for the 2 choices
        if (sceneController.cinematicController.SetChoiceBtns())
            arrowSkip.SetActive(false);
        else //Skip mode =  Show the arrow skip
            arrowSkip.SetActive(true);

        textAnimEndDelay_Active = false;
    }
}
