/*
 * Runs a keycard-locked panel. It shows icons for the required keycards and checks the player's
 * keycard pocket. On a successful interaction it takes those keycards, hides the icons and the
 * pickup object, and fires the configured event. Setup is lazy, so each public entry point runs it
 * first in case it is called before Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class InteractablePanel : MonoBehaviour
{
    [SerializeField] private UnityEvent event_Interact;

    [Header("Detail")]
    [SerializeField] private bool multiplePress;
    [SerializeField] private bool isAlarmBtn;

    [Header("Keycard")]
    public List<KeycardType> listRequiredKeycards;

    [Header("UI")]
    [SerializeField] private List<Image> listImgKeycards;

    [Header("Component")]
    [SerializeField] private Animator anim;
    [SerializeField] private GameObject pickupObj;

    private bool interacted;
    private SceneController sceneController;

    private void Start()
    {
        SetInitials();
        if (isAlarmBtn)
        {
            anim.SetBool("alarm", true);
        }
    }

    /// <summary>
    /// Fills the icon slots by index, so listImgKeycards needs at least as many entries as
    /// listRequiredKeycards. It then syncs this panel with the UI keycard display.
    /// </summary>
    private void SetInitials()
    {
        if (sceneController != null) return;
        GameObject cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = cameraParent.GetComponent<SceneController>();

        for (int i = 0; i < listRequiredKeycards.Count; i++)
        {
            listImgKeycards[i].sprite = sceneController.uiController.GetKeycardSprite(listRequiredKeycards[i]);
            listImgKeycards[i].gameObject.SetActive(true);
        }

        sceneController.uiController.keycards.SynchKeycards(this, sceneController.pScript.keycardPocket);
    }

    public void Interact()
    {
        SetInitials();
        // Without multiplePress, the first success locks the panel. With it, later presses go
        // through again but still need the keycards, which the first press took from the pocket.
        if (interacted) return;
        if (!KeycardsMatched()) return;
        if (!multiplePress)
        {
            interacted = true;
        }
        foreach (KeycardType keycard in listRequiredKeycards)
        {
            sceneController.pScript.keycardPocket.RemoveKeycard(keycard);
        }
        foreach (Image img in listImgKeycards)
        {
            img.gameObject.SetActive(false);
        }
        sceneController.uiController.keycards.SynchKeycards(this, null);
        sceneController.pScript.keycardPocket.RemoveInteractablePanel(this);

        pickupObj.SetActive(false);
        if (event_Interact != null) event_Interact.Invoke();
        if (isAlarmBtn)
        {
            anim.SetTrigger("alarm_trigger");
        }
    }

    public bool KeycardsMatched()
    {
        SetInitials();
        // A panel with no required keycards always matches; otherwise every required keycard must
        // be in the pocket.
        if (listRequiredKeycards.Count <= 0) return true;
        Keycard_Pocket pocket = sceneController.pScript.keycardPocket;
        foreach (KeycardType reqKeycard in listRequiredKeycards)
        {
            if (!pocket.KeycardsMatched(reqKeycard)) return false;
        }
        return true;
    }

    public void ActivateInteractBtn()
    {
        // Once a panel is locked, it never shows its interact object again.
        if (interacted) return;
        pickupObj.SetActive(true);
    }

    public void PickupObj_Off()
    {
        if (isAlarmBtn)
        {
            anim.SetTrigger("alarm_trigger");
        }
        pickupObj.SetActive(false);
    }
}
