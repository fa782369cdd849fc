/*
 * Runs a scripted dialogue scene when the player enters the trigger or StartCinematic is called.
 * The start first applies scene setup: object toggles on timers, an event, camera target, border
 * and zoom changes, and a player walk. After an optional wait it hands the VIDE dialogue to the
 * scene's cinematic controller. While the dialogue runs, per-index events, choice data and wait
 * times can be looked up by dialogue index. EndCinematicActions toggles the end objects, undoes
 * the camera changes and fires the end event. enterTimes and exitTimes let each start and each
 * exit run only once; ActivateAgain re-arms the start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CinematicTrigger : MonoBehaviour {

    #region Thing that can be done in inspector

    [Header("Details")]
    [SerializeField, Range(0, 10)] private float waitBeforeDialogueTime;
    [SerializeField] private bool fixedCamera;
    [SerializeField] private GameObject cinematicCamTarget;
    [SerializeField] private bool useCamTarget;
    [SerializeField, Tooltip("Cam won't consider borders while in cinematic.")] private bool infiniteBorder;
    [SerializeField] private CinematicFunctions playerTargetPos_CinematicFunctions;
    [SerializeField] private bool usePlayerTargetPos;
    /// <summary>
    /// Checked both in CinematicActions and in EndCinematicActions, so 0 skips both the zoom and
    /// its reset.
    /// </summary>
    [SerializeField, Tooltip("Note: 0 means no zoom."), Range(0, 20)] private float zoomTarget;

    public string phoneSpeaker;

    [Header("Other Details")]
    [SerializeField] private bool allowSkip;
    /// <summary>
    /// Copied to the controller only when non-zero; otherwise the controller keeps whatever value
    /// it already has.
    /// </summary>
    [SerializeField, Tooltip("If 0, do not use.")] private int customStartNodeIndex;
    [SerializeField] private bool use_customEndNodeIndex;
    /// <summary>
    /// Passed on only when use_customEndNodeIndex is true.
    /// </summary>
    [SerializeField, Tooltip("If 0, do not use.")] private int customEndNodeIndex;
    [SerializeField] private bool endCinematicAfterExit;
    [SerializeField] private bool triggerPlayerBeforeEnterCinematic;

    /// <summary>
    /// Keeps the collider enabled after entry, but enterTimes still blocks a second start until
    /// ActivateAgain clears it.
    /// </summary>
    [SerializeField] private bool dontDestroyOnTriggerEnter;

    public bool blackBarOn;
    public bool dontCloseBlackBarOnEnd;

    public bool dontInterruptPlayerCrouch;



    [SerializeField] private float afterCinematicWaitTime;

    [SerializeField] private bool camTargetDontReturnToDefaultValues;

    [SerializeField] private List<GameObject> targets;

    [SerializeField] private GameObject destroyCinematicTrigger;

    /// <summary>
    /// Each value is a delay in seconds. Start lists always toggle through a coroutine, so even a
    /// value of 0 applies one yield later.
    /// </summary>
    [SerializeField] private List<ObjWithValue> enabledObjList;
    [SerializeField] private List<ObjWithValue> disabledObjList;

    [SerializeField] private List<ObjWithValue> end_enabledObjList;
    [SerializeField] private List<ObjWithValue> end_disabledObjList;

    [SerializeField] private UnityEvent TriggerFunctions;

    [System.Serializable]
    public class DialogueIndexFunction
    {
        public int dialogueIndex;
        public UnityEvent TriggerFunctions;
    }
    [System.Serializable]
    public class DialogueIndex_ChoiceFunction
    {
        public int dialogueIndex;

        public CurrencyType choice1_Emotion;
        public GameObject choice1_relatedObj;
        public UnityEvent choice1_Event;

        public CurrencyType choice2_Emotion;
        public GameObject choice2_relatedObj;
        public UnityEvent choice2_Event;
    }
    [SerializeField] private List<DialogueIndexFunction> listDialogueIndexFunctions;

    [SerializeField] private List<DialogueIndex_ChoiceFunction> listDialogueIndex_ChoiceFunctions;

    /// <summary>
    /// Maps a dialogue index to a wait time in float1; DialogueIndexWait reads it.
    /// </summary>
    [SerializeField] private List<IntFloat> listDialogueIndexWait;

    [Header("End Functions")]
    [SerializeField] private UnityEvent End_TriggerFunctions;

    #endregion

    // dont touch
    private int enterTimes;
    /// <summary>
    /// Unlike enterTimes, it is never reset in this class, so the exit handling runs at most once
    /// for this component.
    /// </summary>
    private int exitTimes;
    private SceneController sceneScript;

    private BoxCollider2D bColl;


    private void OnEnable()
    {
        SetInitials();
    }

    private void SetInitials()
    {
        // Makes SetInitials idempotent. ActivateAgain and Coll_Disable call it because they can
        // run on an inactive object before OnEnable has ever cached bColl.
        if (sceneScript != null)
        {
            return;
        }
        GameObject gameObj = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = gameObj.GetComponent<SceneController>();

        bColl = GetComponent<BoxCollider2D>();
    }

    public void StartCinematic()
    {
        if(!dontDestroyOnTriggerEnter)
        {
            bColl.enabled = false;
        }

        // Counts every entry, so only the first one (value 1) starts the cinematic; later entries
        // only raise the count.
        enterTimes++;

        if (enterTimes <= 1)
        {
            CinematicActions();

            // GetComponent<CinematicTrigger>() returns this component, handing it to the
            // controller before the dialogue starts.
            sceneScript.cinematicController.cinematicTrigger = GetComponent<CinematicTrigger>();
            StartCoroutine(WaitBeforeDialogue(waitBeforeDialogueTime));
        }
    }
    private IEnumerator WaitBeforeDialogue(float time)
    {
        if (triggerPlayerBeforeEnterCinematic)
        {
            sceneScript.pScript.BeforeEnterCinematic();
        }
        else
        {
            sceneScript.pScript.EnterCinematic();
        }

        sceneScript.camScript.fixCam = fixedCamera;


        sceneScript.cinematicController.allowSkip = allowSkip;

        sceneScript.cinematicController.phoneSpeaker = phoneSpeaker;

        if (waitBeforeDialogueTime > 0.1f)
        {
            // Entering cinematic but waiting for dialogue to start.
            sceneScript.cinematicController.inCinematic = true;
            // Scaled time, so a paused or slowed timeScale stretches this wait; WaitAfterCinematic
            // uses real time instead.
            yield return new WaitForSeconds(waitBeforeDialogueTime);
        }

        if (customStartNodeIndex != 0)
        {
            sceneScript.cinematicController.customStartNodeIndex = customStartNodeIndex;
        }
        if (use_customEndNodeIndex)
        {
            sceneScript.cinematicController.use_customEndNodeIndex = use_customEndNodeIndex;
            sceneScript.cinematicController.customEndNodeIndex = customEndNodeIndex;
        }
        // A VIDE_Assign must be on the same object; its assignedDialogue is what the controller
        // plays.
        VIDE_Assign a = GetComponent<VIDE_Assign>();
        sceneScript.cinematicController.StartCinematic(a.assignedDialogue, a, 0f);
    }

    /// <summary>
    /// With afterCinematicWaitTime 1, it waits 0.75 real seconds, calls CanFireChange(false), then
    /// waits 0.25 more, for 1 s in total. At 0 or below, the call happens without any wait.
    /// </summary>
    public IEnumerator WaitAfterCinematic()
    {
        if(afterCinematicWaitTime > 0)
        {
            yield return new WaitForSecondsRealtime(afterCinematicWaitTime - 0.25f);
        }

        sceneScript.pScript.CanFireChange(false);
        
        if (afterCinematicWaitTime > 0)
        {
            yield return new WaitForSecondsRealtime(0.25f);
        }
    }
    public void CinematicActions()
    {
        foreach (ObjWithValue obj in enabledObjList)
        {
            StartCoroutine(EnableObj(obj.obj, obj.value));
        }
        foreach (ObjWithValue obj in disabledObjList)
        {
            StartCoroutine(DisableObj(obj.obj, obj.value));
        }

        TriggerFunctions.Invoke();

        if (useCamTarget)
        {
            // Retargets the camera with a zero offset and zero X difference; EndCinematicActions
            // restores both unless camTargetDontReturnToDefaultValues is set.
            sceneScript.camScript.ChangeTarget(cinematicCamTarget, Vector2.zero);
            sceneScript.camScript.ChangeCamTargetDiffX(0);
        }

        if (infiniteBorder)
        {
            sceneScript.camScript.ChangeCamBorder_ToInfinite();
        }

        if (usePlayerTargetPos)
        {
            playerTargetPos_CinematicFunctions.gameObject.SetActive(true);
            // The helper object is activated first, and its own x position is used as the run
            // destination.
            playerTargetPos_CinematicFunctions.PlayerRunToPos(playerTargetPos_CinematicFunctions.transform.position.x);
        }

        if(zoomTarget != 0)
        {
            sceneScript.camScript.Zoom_Basic(zoomTarget);
        }

        // Written on every start, so a false value also clears any earlier true value.
        sceneScript.pScript.dontInterruptCrouch = dontInterruptPlayerCrouch;
    }
    public void DialogueIndexActions(int index)
    {
        // Every entry with a matching index fires, so duplicate indexes all run, in list order.
        foreach(DialogueIndexFunction func in listDialogueIndexFunctions)
        {
            if(func.dialogueIndex == index)
            {
                func.TriggerFunctions.Invoke();
            }
        }
    }
    /// <summary>
    /// Returns the first entry whose index matches, or null when none does.
    /// </summary>
    public DialogueIndex_ChoiceFunction DialogueIndex_ChoiceActions(int index)
    {
        foreach (DialogueIndex_ChoiceFunction func in listDialogueIndex_ChoiceFunctions)
        {
            if (func.dialogueIndex == index)
            {
                return func;
            }
        }

        return null;
    }
    /// <summary>
    /// Returns the first matching wait, or 0 when the index has no entry.
    /// </summary>
    public float DialogueIndexWait(int index)
    {
        foreach(IntFloat i in listDialogueIndexWait)
        {
            if(i.index == index)
            {
                return i.float1;
            }
        }

        return 0;
    }
    public void EndCinematicActions()
    {
        foreach (ObjWithValue obj in end_enabledObjList)
        {
            // End lists differ from the start lists: positive delays go through a coroutine, and
            // zero or negative values toggle immediately in this call.
            if(obj.value > 0)
            {
                StartCoroutine(End_EnableObj(obj.obj, obj.value));
            }
            else
            {
                if (obj.obj != null)
                {
                    obj.obj.SetActive(true);
                }
            }
        }
        foreach (ObjWithValue obj in end_disabledObjList)
        {
            if (obj.value > 0)
            {
                StartCoroutine(End_DisableObj(obj.obj, obj.value));
            }
            else
            {
                if(obj.obj != null)
                {
                    obj.obj.SetActive(false);
                }
            }
        }

        if (useCamTarget && !camTargetDontReturnToDefaultValues)
        {
            sceneScript.camScript.ChangeTarget_ToDefault();
            sceneScript.camScript.ChangeCamTargetDiff_SetToDefault();
        }

        if (infiniteBorder)
        {
            sceneScript.camScript.ChangeCamBorder_InfiniteToDefault();
        }

        if (zoomTarget != 0)
        {
            sceneScript.camScript.Zoom_Basic_ToDefault();
        }

        // Fired last, after the object toggles and camera restores have been issued.
        End_TriggerFunctions.Invoke();
    }

    private IEnumerator EnableObj(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        // Checked after the wait because Unity's null comparison is also true for an object
        // destroyed in the meantime.
        if (obj != null)
        {
            obj.SetActive(true);
        }
    }
    private IEnumerator DisableObj(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);

        if (obj != null)
        {
            obj.SetActive(false);
        }
    }

    private IEnumerator End_EnableObj(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);

        if(obj != null)
        {
            obj.SetActive(true);
        }
    }
    private IEnumerator End_DisableObj(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        
        if(obj != null)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Re-arms the start by clearing enterTimes and re-enabling the collider; exitTimes is left
    /// unchanged.
    /// </summary>
    public void ActivateAgain()
    {
        SetInitials();

        enterTimes = 0;
        bColl.enabled = true;
    }

    public void Coll_Disable()
    {
        SetInitials();
        bColl.enabled = false;
    }

    protected void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            // Called for every Player entry; StartCinematic's counter decides whether anything
            // actually runs.
            StartCinematic();
        }
    }
    protected void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.CompareTag("Player"))
        {
            exitTimes++;
            // Only the first Player exit ends the cinematic or hides destroyCinematicTrigger.
            if (exitTimes <= 1)
            {
                if (endCinematicAfterExit)
                {
                    sceneScript.cinematicController.EndCinematic();
                }
                
                if(destroyCinematicTrigger != null)
                {
                    destroyCinematicTrigger.SetActive(false);
                }
            }
        }
    }

    public void Zoom_Update(float newZoomTarget)
    {
        // Stored so that EndCinematicActions decides whether to reset zoom from the new value
        // rather than the inspector value.
        zoomTarget = newZoomTarget;
        sceneScript.camScript.Zoom_Basic(zoomTarget);
    }
}
