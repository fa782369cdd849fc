/*
 * Drives the Animator on this object with triggers and bools set in Awake, Start and OnEnable. It
 * also exposes public methods for animation events: moving to the next level, disabling itself,
 * toggling bools on a second Animator, enabling listed objects and playing sounds. These reach the
 * scene through a SceneController on the object tagged MainCameraParent, which is found once and
 * cached. The sound methods resolve a SoundParent lazily and return quietly when none exists.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

// Same with Animator parent.
public class AnimationEvents : MonoBehaviour
{
    [SerializeField] string setTriggerOnStart;
    [SerializeField] string setTriggerOnEnabled;

    [SerializeField] List<string> setBoolOn_OnAwake = new List<string>();
    [SerializeField] List<string> setBoolOn_OnEnable = new List<string>();
    [SerializeField] List<string> setBoolOff_OnAwake = new List<string>();
    [SerializeField] List<string> setBoolOff_OnEnable = new List<string>();

    [Header("Custom")]
    [SerializeField] Animator customAnim;
    [SerializeField] List<string> listCustomBool_Enable = new List<string>();
    [SerializeField] List<string> listCustomBool_Disable = new List<string>();

    [Header("Anim Event")]
    [SerializeField] List<GameObject> listCustomObj = new List<GameObject>();

    [Header("Sound")]
    [SerializeField] [Tooltip("Optional.")] SoundParent soundParent;

    [Header("Event")]
    [SerializeField] UnityEngine.Events.UnityEvent event_OnEnable;

    Animator anim;
    SceneController sceneController;

    void Awake()
    {
        // Runs first so sceneController is ready before any animation event can call into it. An
        // active object tagged MainCameraParent is required, because a null lookup result makes
        // the following GetComponent call throw.
        SetInitials();
        anim = GetComponent<Animator>();
        // The "on" list is applied before the "off" list, so a name in both lists ends false; the
        // same order holds in OnEnable.
        foreach (string item in setBoolOn_OnAwake) {
            anim.SetBool(item,true);
        }
        foreach (string item in setBoolOff_OnAwake) {
            anim.SetBool(item,false);
        }
    }

    void SetInitials() {
        if (sceneController != null) {
            return;
        }

        GameObject camParentObj = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = camParentObj.GetComponent<SceneController>();
        if (sceneController != null) {
            sceneController.SetInitials();
        }
    }

    void Start()
    {
        // An empty name skips the trigger.
        if (setTriggerOnStart.Length > 0) {
            anim.SetTrigger(setTriggerOnStart);
        }
    }

    /// <summary>
    /// Runs on every re-enable, after Awake on first activation, so anim is already set; the
    /// UnityEvent fires last, after the parameters are applied.
    /// </summary>
    void OnEnable()
    {
        if (setTriggerOnEnabled.Length > 0) {
            anim.SetTrigger(setTriggerOnEnabled);
        }
        foreach (string item in setBoolOn_OnEnable) {
            anim.SetBool(item,true);
        }
        foreach (string item in setBoolOff_OnEnable) {
            anim.SetBool(item,false);
        }

        event_OnEnable?.Invoke();
    }



    #region Portal Transition played after animation
    public void NextLevel() {    
        sceneController.portalScript.ToNextLevel();
    }
    #endregion

    #region Game Object (disable/enable)
    public void DisableObj() {
        gameObject.SetActive(false);
    }
    #endregion

    #region Custom Animator
    public void CustomBool_Enable(int index) {
        if (customAnim == null) {
            return;
        }

        // Only the upper bound is checked; a too-high index is ignored and a negative one throws.
        if (index >= listCustomBool_Enable.Count) {
            return;
        }

        customAnim.SetBool(listCustomBool_Enable[index],true);
    }

    public void CustomBool_Disable(int index) {
        if (customAnim == null) {
            return;
        }

        if (index >= listCustomBool_Disable.Count) {
            return;
        }

        customAnim.SetBool(listCustomBool_Disable[index],false);
    }
    #endregion


    #region Anim Events
    // Use: Anim Event.
    public void Anim_EnableObj(int objIndex) {
        // Too-high indices and empty slots are skipped.
        if (objIndex >= listCustomObj.Count) {
            return;
        }
        if (listCustomObj[objIndex] == null) {
            return;
        }

        listCustomObj[objIndex].SetActive(true);
    }
    #endregion

    #region Sounds
    /// <summary>
    /// A SoundParent assigned in the inspector wins; otherwise the first one found on this object
    /// or its children is cached in the field, so the search runs until one is found. SetInitials
    /// is also called here so sceneController is ready.
    /// </summary>
    bool SetSoundParent() {
        if (soundParent != null) {
            return true;
        }

        SetInitials();
        soundParent = GetComponentInChildren<SoundParent>();
        if (soundParent != null) {
            return true;
        }

        return false;
    }

    public void Sound_PlayAlarm() {
        if (!SetSoundParent()) {
            return;
        }

        // The alarm and fan loop receive the GameObject, while the other sounds receive a world
        // position taken at call time.
        sceneController.soundScript.PlayAlarm(soundParent.gameObject);
    }

    public void Sound_Play_PlatformBreakIn() {
        if (!SetSoundParent()) {
            return;
        }

        sceneController.soundScript.Play_PlatformBreakIn(soundParent.transform.position);
    }

    public void Sound_Play_GlassBreak() {
        if (!SetSoundParent()) {
            return;
        }

        sceneController.soundScript.Play_BreakableObj_Break(BreakableObjType.Glass,soundParent.transform.position);
    }

    public void Sound_Play_Fan_Loop() {
        if (!SetSoundParent()) {
            return;
        }

        sceneController.soundScript.Play_Fan_Loop(soundParent.gameObject);
    }

    public void Sound_Play_TimeStone_Merge() {
        if (!SetSoundParent()) {
            return;
        }

        sceneController.soundScript.Play_TimeStone_Merge(soundParent.transform.position);
    }

    public void Sound_Play_Merchant_Off() {
        if (!SetSoundParent()) {
            return;
        }

        sceneController.soundScript.Play_Merchant_Off(soundParent.transform.position);
    }
    #endregion
}
