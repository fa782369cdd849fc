/*
 * Door switches between an open and a closed state and fires the matching UnityEvent and sound
 * each time the state changes. In automatic mode it hides or shows wallTrigger whenever the
 * player's colDown collider enters or leaves its trigger. Otherwise it sets the Animator's "open"
 * bool and turns the solid collider off or on. The SceneController is looked up by tag in
 * SetInitials, which DoorOpen and DoorClose also call, so they work even when invoked before Awake
 * has run.
 */
using UnityEngine;
using UnityEngine.Events;

public class Door : MonoBehaviour
{
    #region Fields
    [Header("Detail")]
    public bool automatic;
    /// <summary>
    /// Read only in Start, so Set_DoorOpenedOnAwake changes the outcome only if it is called before
    /// Start.
    /// </summary>
    [SerializeField] bool doorOpenedOnAwake;
    [SerializeField] bool ignoreCollisionWithProjectile;
    [Header("Feedback")]
    [SerializeField] bool shakeEffect;
    /// <summary>
    /// These values are not serialized and are used only when opening; closing never shakes the
    /// camera.
    /// </summary>
    float shakeAmount = 0.15f;
    float shakeDuration = 0.05f;

    [Header("Component/Reference")]
    [SerializeField] BoxCollider2D coll;
    [SerializeField] BoxCollider2D collTrigger;
    /// <summary>
    /// Used only in automatic mode, while coll is touched only in manual mode, so each mode needs
    /// its own reference assigned.
    /// </summary>
    [SerializeField] GameObject wallTrigger;
    [Header("Trigger Events")]
    [SerializeField] UnityEvent DoorOpenFunctions;
    [SerializeField] UnityEvent DoorCloseFunctions;

    /// <summary>
    /// Guards DoorOpen and DoorClose, so a repeated open or close call returns early and fires no
    /// events or sounds.
    /// </summary>
    [HideInInspector] public bool doorOpened;

    Animator anim;
    SceneController sceneScript;
    #endregion

    void Awake()
    {
        SetInitials();
    }

    void Start()
    {
        if(doorOpenedOnAwake)DoorOpen();
    }

    void SetInitials()
    {
        // Once sceneScript is set, later calls do nothing, so the collider below is registered at
        // most once per door.
        if(sceneScript != null) return;

        GameObject g = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = g.GetComponent<SceneController>();
        
        anim = GetComponent<Animator>();
        
        if(ignoreCollisionWithProjectile && coll != null) sceneScript.listIgnorerCollisionWithProjectile.Add(coll);
    }

    public void Set_DoorOpenedOnAwake(bool state)
    {
        doorOpenedOnAwake = state;
    }


    public void DoorToggle()
    {
        if(doorOpened)DoorClose();
        else DoorOpen();
    }
    public void DoorOpen()
    {
        if(doorOpened)return;
        SetInitials();

        doorOpened = true;

        // Automatic doors never touch the Animator or coll; manual doors never touch wallTrigger.
        if(automatic){
            wallTrigger.SetActive(false);
        }else{  
            UpdateDoorAnim();
            coll.enabled = false;
        }

        if(shakeEffect) sceneScript.camScript.camShake.ShakeIt(shakeDuration, shakeAmount, Vector2.zero);
        
        // Listeners run after doorOpened is already true, so they see the new state.
        DoorOpenFunctions.Invoke();
        sceneScript.soundScript.Play_Door_Open(transform.position);
    }

    public void DoorClose()
    {
        if(!doorOpened)return;
        SetInitials();

        doorOpened = false;

        if(automatic){
            wallTrigger.SetActive(true);
        }else{
            UpdateDoorAnim();
            coll.enabled = true;
        }

        DoorCloseFunctions.Invoke();
        sceneScript.soundScript.Play_Door_Close(transform.position);
    }


    void UpdateDoorAnim()
    {
        // A door without an Animator simply skips the animation.
        if(anim == null)return;
        anim.SetBool("open", doorOpened);
    }

    public void Sound_Play_Activation()
    {
        sceneScript.soundScript.Play_Activation(transform.position);
    }

    void OnTriggerEnter2D(Collider2D _coll)
    {
        if(!automatic)return;
        // The trigger only opens the door. A collider on layer 25 counts only if it is exactly the
        // player's pTrigger.colDown.
        if(doorOpened)return;
        if(_coll.gameObject.layer != 25) return;
        if(sceneScript.pScript.pTrigger.colDown == _coll)
        {
            DoorOpen();
        }
    }

    void OnTriggerExit2D(Collider2D _coll)
    {
        if(!automatic)return;
        if(!doorOpened)return;
        if(_coll.gameObject.layer != 25) return;
        // The door closes when that same collider leaves, mirroring the open check.
        if(sceneScript.pScript.pTrigger.colDown == _coll)
        {
            DoorClose();
        }
    }
    
}
