/*
 * Handles one takeable object in the world, such as a gun, health, a keycard, a throwable, an
 * upgrade capsule or an interactable; the GameObject it is pooled with is this transform's parent.
 * OnEnable resets it for reuse: it rolls ammo, turns on the collider and arrow prompt (optionally
 * after a delay), and may start a timed destroy that flashes the sprite near the end. While the
 * player's trigger overlaps it, the player script is told it is in range. SetActive then marks it
 * as the player's activePickup, and Take applies its effect by type. Take then either returns the
 * parent to the object pool or disables an interactable and may re-arm it. SetInitials looks up
 * the shared SceneController lazily.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using TMPro;
using FMOD.Studio;



public class Pickup : MonoBehaviour
{
    public PickupTypes pickupType;
    public ThrowablePickupType throwablePickupType;
    public KeycardType keycardType;

    [Header("UI")]
    public PickupUIType uiType;


    [Header("Health")]
    public int health;


    [Header("Ammo")]
    public Vector2 ammo;
    [HideInInspector]
    public int ammoCount;


    [Header("Interact")]
    public bool interactable;
    [Tooltip("Mandatory to progress.")]
    public bool mainStory;
    [Tooltip("Determines whether the interacting character will enter the animation or not.")]
    public bool charAnimation;
    public CharInteractAnimType charInteractAnimType;
    [SerializeField]
    private bool dontDisableAfterInteract;
    [Tooltip("Must be used with dontDisableAfterInteract.")]
    [SerializeField]
    private bool activateAgain;
    [SerializeField]
    private UnityEngine.Events.UnityEvent OnTakeFunctions;


    [Header("Parent")]
    public GameObject parentObj;
    /// <summary>
    /// Receives the random spawn impulse.
    /// </summary>
    Rigidbody2D rbodyParent;
    [SerializeField]
    bool dontUpdateAnyParent;


    [Header("Component")]
    public UnityEngine.UI.Image imgArrow;
    [SerializeField]
    private Animator animArrow;
    [SerializeField]
    private SpriteRenderer sRenderer;
    public Animator anim;
    [SerializeField]
    private TextMeshProUGUI txtInteractBtn;
    BoxCollider2D coll;
    public Shake shakeSprite;
    public SoundParent soundParent;


    [Header("Spawn")]
    [SerializeField]
    [Range(0f, 4f)]
    private float delayedActivateOnEnable;
    [HideInInspector]
    public bool active;
    [HideInInspector]
    public bool taken;
    /// <summary>
    /// Per-axis bounds for the spawn impulse; when both are zero, no impulse is applied.
    /// </summary>
    public Vector2 addForceOnSpawnMin;
    public Vector2 addForceOnSpawnMax;


    [Header("Destroy")]
    public bool destroyOnKillzone;
    /// <summary>
    /// Seconds until automatic destruction; both 0 and 50 (the slider maximum) mean never.
    /// </summary>
    [Range(0f, 50f)]
    public float destroyTime;
    [SerializeField]
    public bool excludeFromObjPool;


    [Header("Color")]
    [SerializeField]
    Color clrMainStory;


    [Header("Sprite List")]
    [SerializeField]
    ThrowablePickupType_Sprite_Dictionary dicThrowableSprite;
    [SerializeField]
    KeycardType_Sprite_Dictionary dicKeycardSprite;
    /// <summary>
    /// StickyBomb throwables use a smaller, offset sprite. Other throwables get the default scale
    /// and the position captured in SetInitials.
    /// </summary>
    Vector3 spriteScale_Default = Vector3.one;
    Vector3 spriteScale_StickyBomb = new Vector3(0.2f, 0.2f, 1f);
    Vector3 spritePos_StickyBomb = new Vector3(-0.2f, -0.06f, 0f);

    Vector2 imgArrowDefaultScale;
    Vector3 spritePos_Default;
    /// <summary>
    /// Looping shake sound of an upgrade capsule; Take stops it.
    /// </summary>
    EventInstance soundInstance_Loop;

    /// <summary>
    /// Handles kept so each coroutine can be stopped before it is started again.
    /// </summary>
    Coroutine coroutine_destroy;
    Coroutine coroutine_beforeDestroyFlashCoroutine;
    Coroutine coroutine_activateAgain;

    private SceneController sceneScript;


    private void Awake()
    {
        SetInitials();
    }

    private void OnEnable()
    {
        // Repeats the lookup in case it failed in Awake; it returns at once when sceneScript is
        // already set.
        SetInitials();
        OnEnable_ManualCalls();

        // The destroy flash may have left the sprite hidden when the object was last disabled.
        sRenderer.enabled = true;
        // Only guns and throwable weapons roll ammo, and only when none is set. Random.Range with
        // ints excludes its maximum, hence the +1: ammo (3, 6) gives 3 to 6.
        if (ammoCount <= 0)
        {
            if (pickupType == PickupTypes.Pistol
               || pickupType == PickupTypes.Shotgun
               || pickupType == PickupTypes.Revolver
               || pickupType == PickupTypes.Boomerang
               || pickupType == PickupTypes.StickyBomb)
            {
                ammoCount = Random.Range((int)ammo.x, (int)ammo.y + 1);
            }
        }

        // With a delay, the collider and arrow stay off until Coroutine_DelayedActivateOnEnable
        // finishes. The animator's triangle flag follows uiType on both paths.
        if (delayedActivateOnEnable <= 0)
        {
            Coll_State(true);
            animArrow.SetBool("triangle", uiType == PickupUIType.Triangle);
        }
        else
        {
            Coll_State(false);
            imgArrow.gameObject.SetActive(false);
            StartCoroutine(Coroutine_DelayedActivateOnEnable());
        }

        UpdateArrowScale();
        if (mainStory)
        {
            imgArrow.color = clrMainStory;
        }

        // A destroyTime of 0 or 50 leaves the pickup in place indefinitely.
        if (destroyTime > 0 && destroyTime < 50)
        {
            Start_Coroutine_Destroy();
        }

        if (pickupType == PickupTypes.Health)
        {
            // Health pickups are registered with the scene controller while enabled and removed in
            // BeforeDestroyPickup.
            sceneScript.HealthPickupsInScene_Add(this);
        }

        if (pickupType == PickupTypes.ThrowableObj && throwablePickupType != ThrowablePickupType.Empty)
        {
            ThrowableObj_SetObj(throwablePickupType);
        }

        // ScaleAdjust is deferred one frame, so it sees the parent's scale as it stands after this
        // frame.
        StartCoroutine(Coroutine_ScaleAdjust_Delayed());

        // The UI-visibility setting hides the arrow; the delayed path applies the same check when
        // it finishes.
        if (delayedActivateOnEnable <= 0 && !SaveSystem.GetSettings_General_UIVisibility())
        {
            imgArrow.gameObject.SetActive(false);
        }

        if (pickupType == PickupTypes.Upgrade)
        {
            sceneScript.soundScript.Play_Capsule_Fall(soundParent.gameObject);
        }
    }

    /// <summary>
    /// Also called from OnEnable; it can be called separately to apply another random spawn
    /// impulse.
    /// </summary>
    public void OnEnable_ManualCalls()
    {
        AddForceOnSpawn();
    }

    private void OnDisable()
    {
        // Runs as well when Take sets enabled to false. Turning off the collider and zeroing ammo
        // ready the object for a fresh roll on its next enable.
        Coll_State(false);
        ammoCount = 0;
    }

    private void SetInitials()
    {
        // The body runs until the scene controller is found, then never again. If no
        // MainCameraParent object exists, it returns before caching anything, which is why
        // Coll_State fetches the collider itself.
        if (sceneScript != null)   return;

        GameObject camPar = GameObject.FindGameObjectWithTag("MainCameraParent");
        if (camPar == null)  return;

        sceneScript = camPar.GetComponent<SceneController>();

        if (coll == null)   coll = GetComponent<BoxCollider2D>();

        if (parentObj != null) rbodyParent = parentObj.GetComponent<Rigidbody2D>();

        // A default sprite position of exactly zero counts as not yet captured.
        if (spritePos_Default == Vector3.zero)  spritePos_Default = sRenderer.transform.localPosition;

        // Interact pickups always use the circle prompt, overriding the inspector value.
        if (pickupType == PickupTypes.Interact)    uiType = PickupUIType.Circle;

        SetArrowDefaultScale();
    }

    IEnumerator Coroutine_DelayedActivateOnEnable()
    {
        yield return new WaitForSeconds(delayedActivateOnEnable);
        Coll_State(true);
        imgArrow.gameObject.SetActive(true);
        animArrow.SetBool("triangle", uiType == PickupUIType.Triangle);

        // The shake loop only starts on this delayed path, and the isValid check prevents a second
        // instance.
        if (pickupType == PickupTypes.Upgrade
            && !soundInstance_Loop.isValid())
        {
            soundInstance_Loop = sceneScript.soundScript.Play_Capsule_ShakeLoop(soundParent.gameObject);
        }

        if (!SaveSystem.GetSettings_General_UIVisibility())
        {
            imgArrow.gameObject.SetActive(false);
        }
    }
    public void Coll_State(bool state)
    {
        if (coll == null)   coll = GetComponent<BoxCollider2D>();
        coll.enabled = state;
    }
    /// <summary>
    /// A positive value set while the object is disabled survives the ammo roll in the next
    /// OnEnable.
    /// </summary>
    public void PlayerDrop(int _ammo)
    {
        ammoCount = _ammo;
    }

    void AddForceOnSpawn()
    {
        if (rbodyParent == null)
            return;
        if (addForceOnSpawnMin == Vector2.zero && addForceOnSpawnMax == Vector2.zero)
            return;

        // Example: min (-2, 3) and max (2, 5) give x in [-2, 2] and y in [3, 5], each drawn
        // separately.
        Vector2 forceVec = new Vector2(Random.Range(addForceOnSpawnMin.x, addForceOnSpawnMax.x), Random.Range(addForceOnSpawnMin.y, addForceOnSpawnMax.y));

        rbodyParent.AddForce(forceVec, ForceMode2D.Impulse);
    }


    public void SetActive(bool state)
    {
        SetInitials();
        // Taken pickups ignore highlight requests.
        if (taken)      return;

        if (pickupType == PickupTypes.Pistol
               || pickupType == PickupTypes.Shotgun
               || pickupType == PickupTypes.Revolver
               || pickupType == PickupTypes.Boomerang
               || pickupType == PickupTypes.StickyBomb)
        {
            // A pistol, shotgun or revolver cannot be highlighted while the player's main ranged
            // weapon is the same type and already holds at least a full clip. Boomerang and
            // StickyBomb pass the outer check but match no inner clause, so they are never blocked
            // here.
            if ((pickupType == PickupTypes.Pistol
               && sceneScript.pScript.rangedWeapon_Main.weaponType == PickupTypes.Pistol
               && sceneScript.pScript.rangedWeapon_Main.ammo >= sceneScript.pScript.dicGuns[PickupTypes.Pistol].GetClipSize())
               || (pickupType == PickupTypes.Shotgun
               && sceneScript.pScript.rangedWeapon_Main.weaponType == PickupTypes.Shotgun
               && sceneScript.pScript.rangedWeapon_Main.ammo >= sceneScript.pScript.dicGuns[PickupTypes.Shotgun].GetClipSize())
               || (pickupType == PickupTypes.Revolver
               && sceneScript.pScript.rangedWeapon_Main.weaponType == PickupTypes.Revolver
               && sceneScript.pScript.rangedWeapon_Main.ammo >= sceneScript.pScript.dicGuns[PickupTypes.Revolver].GetClipSize()))
                state = false;
        }

        // Side effects run only on a real change. The player's activePickup is cleared only if it
        // still points here, so a newer highlighted pickup is kept.
        if (active != state)
        {
            active = state;
            if (SaveSystem.GetSettings_General_UIVisibility())
            {
                txtInteractBtn.gameObject.SetActive(state);
            }
            UpdateArrowScale();

            if (active)     sceneScript.pScript.activePickup = this;
            else
            {
                if (sceneScript.pScript.activePickup == this)
                    sceneScript.pScript.activePickup = null;
            }
        }
    }

    public void Take()
    {
        SetInitials();
        // Unhighlighting first clears the player's reference before anything else changes.
        SetActive(false);

        // Upgrade capsules open in place and stay taken; they skip the destroy path below.
        if (pickupType == PickupTypes.Upgrade)
        {
            taken = true;
            imgArrow.gameObject.SetActive(false);
            anim.SetTrigger("open");
            sceneScript.uiController.itemPopup.Pickup_Set(this);

            Coll_State(false);

            sceneScript.soundScript.StopEventInstance(soundInstance_Loop);
            sceneScript.soundScript.Play_Capsule_Activate(soundParent.gameObject);
        }

        OnTakeFunctions.Invoke();

        // Interactables are never destroyed here. Unless dontDisableAfterInteract is set, they
        // become taken and the component is disabled, which runs OnDisable and turns the collider
        // off. ActivateAgain may re-enable it after half a second.
        if (interactable)
        {
            if (!dontDisableAfterInteract)
            {
                taken = true;
                imgArrow.gameObject.SetActive(false);
                enabled = false;

                ActivateAgain();
            }
        }
        else
        {
            if (pickupType != PickupTypes.Upgrade)
            {
                // The amount is ammoCount, or health for Health pickups. Types other than health,
                // guns, throwable weapons and keycards give nothing and are only destroyed.
                int _ammo = ammoCount;
                if (pickupType == PickupTypes.Health)   _ammo = health;

                if (pickupType == PickupTypes.Health
                    || pickupType == PickupTypes.Pistol
                    || pickupType == PickupTypes.Shotgun
                    || pickupType == PickupTypes.Revolver
                    || pickupType == PickupTypes.Boomerang
                    || pickupType == PickupTypes.StickyBomb)
                {
                    sceneScript.pScript.TakePickup(pickupType, _ammo);
                }
                else if (pickupType == PickupTypes.Keycard)
                {
                    sceneScript.pScript.keycardPocket.TakeKeycard(keycardType);
                }

                DestroyPickup();
            }
        }
    }

    public void SetParent_Active(bool state)
    {
        parentObj.SetActive(state);
    }

    public void MainStory_Set(bool state)
    {
        mainStory = state;
    }

    /// <summary>
    /// Re-arms regardless of activateAgain. Both versions replace any pending re-arm and do nothing
    /// while the GameObject is inactive.
    /// </summary>
    public void ActivateAgain_Override()
    {
        if (coroutine_activateAgain != null)
            StopCoroutine(coroutine_activateAgain);

        if (gameObject.activeInHierarchy)
            coroutine_activateAgain = StartCoroutine(Coroutine_ActivateAgain());
    }

    public void ActivateAgain()
    {
        if (!activateAgain)
            return;

        if (coroutine_activateAgain != null)
            StopCoroutine(coroutine_activateAgain);

        if (gameObject.activeInHierarchy)
            coroutine_activateAgain = StartCoroutine(Coroutine_ActivateAgain());
    }

    IEnumerator Coroutine_ActivateAgain()
    {
        yield return new WaitForSeconds(0.5f);

        // Re-enabling the component runs OnEnable, which restores the collider and arrow and rolls
        // ammo again.
        enabled = true;
        taken = false;
        if (SaveSystem.GetSettings_General_UIVisibility())
        {
            imgArrow.gameObject.SetActive(true);
        }

        coroutine_activateAgain = null;
    }

    public void ThrowableObj_SetObj(ThrowablePickupType objType)
    {
        SetInitials();
        throwablePickupType = objType;
        // The sprite comes from the dictionary, keyed by type.
        sRenderer.sprite = dicThrowableSprite[objType];
        if (objType == ThrowablePickupType.StickyBomb)
        {
            sRenderer.transform.localScale = spriteScale_StickyBomb;
            sRenderer.transform.localPosition = spritePos_StickyBomb;
        }
        else
        {
            sRenderer.transform.localScale = spriteScale_Default;
            sRenderer.transform.localPosition = spritePos_Default;
        }
    }

    public void ThrowableObj_Throw()
    {
        // Fires through the player's ranged attack, using this pickup's throwable type.
        sceneScript.pScript.Fire_Start(false, ActionInMemoryType.RangedAttack_ThrowableObj, throwablePickupType);
    }

    public void Keycard_SetObj(KeycardType keycardType)
    {
        this.keycardType = keycardType;
        sRenderer.sprite = dicKeycardSprite[keycardType];
    }

    void SetArrowDefaultScale()
    {
        // Captures the arrow's scale only the first time.
        if (imgArrowDefaultScale != Vector2.zero) return;

        imgArrowDefaultScale = imgArrow.transform.localScale;
    }
    void UpdateArrowScale()
    {
        SetArrowDefaultScale();
        // The animator's big flag shows the full-size arrow while highlighted and the half-size
        // arrow otherwise.
        if (active)
        {
            SetArrowScale_ToFull();
        }
        else
        {
            SetArrowScale_ToHalf();
        }
    }
    void SetArrowScale_ToFull()
    {
        animArrow.SetBool("big", true);
    }
    void SetArrowScale_ToHalf()
    {
        animArrow.SetBool("big", false);
    }

    public IEnumerator Coroutine_ScaleAdjust_Delayed()
    {
        yield return null;
        ScaleAdjust();
    }

    public void ScaleAdjust()
    {
        // If the parent is mirrored in world space, its local x scale is negated. Example: local x
        // -1 under an unmirrored hierarchy becomes 1.
        if (parentObj.transform.lossyScale.x > 0)
            return;

        parentObj.transform.localScale = new Vector3(-parentObj.transform.localScale.x, parentObj.transform.localScale.y, parentObj.transform.localScale.z);
    }

    void Start_Coroutine_Destroy()
    {
        StopDestroyCoroutines();

        coroutine_destroy = StartCoroutine(Coroutine_Destroy());
    }

    void StopDestroyCoroutines()
    {
        Stop_Coroutine_Destroy();
        Stop_Coroutine_BeforeDestroyFlash();
    }

    void Stop_Coroutine_Destroy()
    {
        if (coroutine_destroy == null) return;

        StopCoroutine(coroutine_destroy);
        coroutine_destroy = null;
    }
    void Stop_Coroutine_BeforeDestroyFlash()
    {
        if (coroutine_beforeDestroyFlashCoroutine == null) return;

        StopCoroutine(coroutine_beforeDestroyFlashCoroutine);
        coroutine_beforeDestroyFlashCoroutine = null;
    }

    /// <summary>
    /// Waits one fixed update, then splits destroyTime into a silent wait and a flashing tail.
    /// Example: destroyTime 10 with a flash time of 3 waits 7 s, flashes 3 s, then destroys. A
    /// flash time at least as long as destroyTime flashes for the whole destroyTime.
    /// </summary>
    IEnumerator Coroutine_Destroy()
    {
        yield return new WaitForFixedUpdate();
        if (destroyTime >= 50)
        {
            coroutine_destroy = null;
            yield break;
        }

        float flashTime = Constants.PickupFlashTime;
        if (flashTime >= destroyTime)
        {
            flashTime = destroyTime;
        }
        else
        {
            yield return new WaitForSeconds(destroyTime - flashTime);
        }

        Stop_Coroutine_BeforeDestroyFlash();
        coroutine_beforeDestroyFlashCoroutine = StartCoroutine(Coroutine_BeforeDestroyFlash(Constants.FlashRateTime));
        yield return new WaitForSeconds(flashTime);

        DestroyPickup();

        coroutine_destroy = null;
    }

    public void BeforeDestroyPickup()
    {
        // Every destroy path passes through here. Stopping the timer and flash here also ends the
        // Coroutine_Destroy that may have called it.
        SetInitials();

        if (pickupType == PickupTypes.Health)
        {
            sceneScript.HealthPickupsInScene_Remove(this);
        }

        StopDestroyCoroutines();
    }

    public void DestroyPickup_Break()
    {
        // The break effect's direction follows the sign of the world x scale.
        int dir = 1;
        if (transform.lossyScale.x < 0)
            dir = -1;
        sceneScript.objectPool.GetObj_Effect(EffectType.BreakObj, dir, transform.position.x, transform.position.y, -5.9f, transform.rotation.eulerAngles, 1);

        DestroyPickup();
    }

    public void DestroyPickup()
    {
        // Acts on the parent GameObject, so the pickup must sit under its pooled parent.
        BeforeDestroyPickup();

        if (excludeFromObjPool)
        {
            transform.parent.gameObject.SetActive(false);
        }
        else
        {
            sceneScript.objectPool.ObjectDisableBackToList(transform.parent.gameObject, pickupType);
        }
    }

    /// <summary>
    /// Toggles the sprite every rateTime unscaled seconds, so time scaling does not slow it. It
    /// runs until StopDestroyCoroutines or deactivation ends it.
    /// </summary>
    IEnumerator Coroutine_BeforeDestroyFlash(float rateTime)
    {
        while (true)
        {
            sRenderer.enabled = !sRenderer.enabled;
            yield return new WaitForSecondsRealtime(rateTime);
        }
    }

    protected void OnTriggerEnter2D(Collider2D _coll)
    {
        if (dontUpdateAnyParent)   return;

        // Touching a WallGlue collider on layer 15 moves the pooled parent under that collider's
        // parent, so the pickup follows it from then on.
        if (_coll.gameObject.layer == 15
                    && _coll.gameObject.CompareTag("WallGlue"))
        {
            transform.parent.SetParent(_coll.transform.parent);
        }
    }

    protected void OnTriggerStay2D(Collider2D coll)
    {
        SetInitials();

        // Runs on every physics step of overlap, so the player script receives repeated adds for
        // the same pickup; OnTriggerExit2D removes it.
        if (coll.CompareTag("PlayerTrigger"))
        {
            sceneScript.pScript.PickupRangeAddRemove(true, this);
        }
    }
    protected void OnTriggerExit2D(Collider2D coll)
    {
        SetInitials();

        if (coll.CompareTag("PlayerTrigger"))
        {
            sceneScript.pScript.PickupRangeAddRemove(false, this);
        }
    }
}
