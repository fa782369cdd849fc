/*
 * Shows the per-player UI: the ammo readout, a timed effect caption, a shield-break status icon, a
 * dialogue panel and a parry animation. It finds the Player in its parents on Awake and reads that
 * Player's animator and scene references. Every method that would make something visible first
 * checks SaveSystem's general UI visibility setting and returns when it is off. Flip mirrors the
 * whole canvas when the player turns. Update hides the ammo text again once the player leaves the
 * idle, throw and weapon idle or fire animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ammo text, the effect caption and the shield icon are shown and hidden independently; the
/// shield icon reference and the effect coroutine handle keep only one of each alive.
/// </summary>
public class PlayerCanvas : MonoBehaviour
{
    [SerializeField] private Text effectText;
    public GameObject dialogueParent;
    public TMPro.TextMeshProUGUI dialogueText;

    [SerializeField] private float effectTime;
    public Text ammoTxt;
    [SerializeField] private float effectIconPosY;

    [Header("Child")]
    [SerializeField] private Animator animParry;

    /// <summary>
    /// Holds the spawned shield-break icon; null means none is spawned, so ApplyEffect will create
    /// one.
    /// </summary>
    private GameObject effectIcon_shieldBreak;

    /// <summary>
    /// Handle of the running caption timer, kept so a newer caption can cancel the older timer
    /// before it hides the new text.
    /// </summary>
    private Coroutine effectCoroutine;

    private Player pScript;

    private void Awake ()
    {
        pScript = GetComponentInParent<Player>();
    }

    public void Flip ()
    {
        // Negating the canvas x scale mirrors every child about the canvas origin.
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);

        // Flip child
        AmmoTextVisible(false);
        // Negating the local x of the ammo text and the parry animator flips which side of the
        // player they sit on.
        ammoTxt.transform.localPosition = new Vector3(ammoTxt.transform.localPosition.x * -1f, ammoTxt.transform.localPosition.y, ammoTxt.transform.localPosition.z);
        animParry.transform.localPosition = new Vector3(animParry.transform.localPosition.x * -1f, animParry.transform.localPosition.y, animParry.transform.localPosition.z);
        // The parry animator's own x scale is negated as well, so it is mirrored once by the
        // parent and once by itself.
        animParry.transform.localScale = new Vector3(animParry.transform.localScale.x * -1f, animParry.transform.localScale.y, animParry.transform.localScale.z);
    }

    private void Update ()
    {
        // Layer 0 of the player animator is checked against the listed idle, throw and weapon fire
        // states; while the player is in any of them, or the ammo text is already hidden, nothing
        // changes.
        if (!ammoTxt.gameObject.activeInHierarchy || pScript.anim.GetCurrentAnimatorStateInfo(0).IsName("PlayerIdle") || pScript.anim.GetCurrentAnimatorStateInfo(0).IsName("PlayerThrow") || pScript.anim.GetCurrentAnimatorStateInfo(0).IsName("PlayerPistolIdle") || pScript.anim.GetCurrentAnimatorStateInfo(0).IsName("PlayerPistolFire") || pScript.anim.GetCurrentAnimatorStateInfo(0).IsName("PlayerShotgunIdle") || pScript.anim.GetCurrentAnimatorStateInfo(0).IsName("PlayerShotgunFire") || pScript.anim.GetCurrentAnimatorStateInfo(0).IsName("PlayerRevolverIdle") || pScript.anim.GetCurrentAnimatorStateInfo(0).IsName("PlayerRevolverFire") || pScript.anim.GetCurrentAnimatorStateInfo(0).IsName("PlayerPistolCombo_Fire") || pScript.anim.GetCurrentAnimatorStateInfo(0).IsName("PlayerShotgunCombo_Fire") || pScript.anim.GetCurrentAnimatorStateInfo(0).IsName("PlayerRevolverCombo_Fire"))
        {
            return;
        }

        // Any other animation state hides the ammo text, so the ammo text is visible only around
        // idling and firing.
        AmmoTextVisible(false);
    }

    public void DialogueActivate (bool state)
    {
        // Skips SetActive when the panel is already in the requested state.
        if (dialogueParent.activeInHierarchy == state)
        {
            return;
        }

        dialogueParent.SetActive(state);
    }

    public void SetAmmoText(string text)
    {
        if (!SaveSystem.GetSettings_General_UIVisibility())
        {
            return;
        }

        // The text is assigned before the visibility call, so the number is already current on the
        // frame it appears.
        ammoTxt.text = text;

        AmmoTextVisible();
    }

    public void AmmoTextVisible (bool visible = true)
    {
        // Also returns when the text is already in the requested state, so repeated calls per
        // frame do no SetActive work.
        if (!SaveSystem.GetSettings_General_UIVisibility() || ammoTxt.gameObject.activeInHierarchy == visible)
        {
            return;
        }

        ammoTxt.gameObject.SetActive(visible);
    }

    public void ApplyEffect (EffectTypes type)
    {
        if (!SaveSystem.GetSettings_General_UIVisibility())
        {
            return;
        }

        GameObject icon = null;
        bool spawn = false;

        // Only ShieldBreak has an icon. While an icon already exists, spawn stays false, so
        // repeated calls do not stack icons.
        if (type == EffectTypes.ShieldBreak)
        {
            if (effectIcon_shieldBreak == null)
            {
                spawn = true;
                icon = pScript.sceneController.uiController.icon_shieldBreak;
            }
        }

        if (spawn)
        {
            // The icon prefab comes from the scene's UI controller. It is parented to this canvas
            // and placed effectIconPosY above the canvas origin.
            GameObject instIcon = Instantiate(icon, Vector2.zero, Quaternion.identity, transform);
            instIcon.transform.localPosition = new Vector2(0f, effectIconPosY);

            switch(type)
            {
                case EffectTypes.ShieldBreak:

                    effectIcon_shieldBreak = instIcon;

                    break;
            }
        }
    }

    public void DisableEffect (EffectTypes type)
    {
        if (type == EffectTypes.ShieldBreak)
        {
            if (effectIcon_shieldBreak != null)
            {
                // The icon is not destroyed here; its Animator gets the "destroy" trigger. The
                // reference is cleared at once, so a following ApplyEffect spawns a new icon even
                // while the old one is still animating.
                effectIcon_shieldBreak.GetComponent<Animator>().SetTrigger("destroy");
                effectIcon_shieldBreak = null;
            }
        }
    }

    public void ApplyEffectWithTime (EffectTypes type, string dialogue = "", float time = 0f)
    {
        if (!SaveSystem.GetSettings_General_UIVisibility())
        {
            return;
        }

        // Stops the previous caption timer so its later hide cannot cut the new caption short;
        // only the latest call decides when the text hides.
        if (effectCoroutine != null)
        {
            StopCoroutine(effectCoroutine);
            effectCoroutine = null;
        }

        effectCoroutine = StartCoroutine(EffectCoroutine(dialogue, time));
    }

    public IEnumerator EffectCoroutine (string effectStr, float time = 0f)
    {
        effectText.text = effectStr;

        EffectVisibilty(true);

        float timer = time;

        // A time of zero or less falls back to effectTime. For example, time 0 with effectTime 2
        // shows the caption for 2 seconds, while time 3.5 shows it for 3.5.
        if (timer <= 0f)
        {
            timer = effectTime;
        }

        yield return new WaitForSeconds(timer);

        EffectVisibilty(false);
    }

    public void ClearEffect (EffectTypes type)
    {
        // The text is emptied even when the UI visibility setting blocks the hide.
        EffectVisibilty(false);
        effectText.text = "";
    }

    private void EffectVisibilty (bool status)
    {
        // With the UI visibility setting off, the caption object keeps whatever active state it
        // had.
        if (!SaveSystem.GetSettings_General_UIVisibility())
        {
            return;
        }

        effectText.gameObject.SetActive(status);
    }

    public void Parry()
    {
        if (!SaveSystem.GetSettings_General_UIVisibility())
        {
            return;
        }

        animParry.SetTrigger("parry");
    }
}
