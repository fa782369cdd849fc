/*
 * Tracks which keycard types a holder currently has, as one boolean per type, and reacts when the
 * set changes. TakeKeycard marks a type as held, invokes the first configured event for that type,
 * then re-checks every listed interactable panel and syncs the keycards UI. DropKeycards spawns
 * one keycard pickup per held type at this object's position and then empties the record. The
 * SceneController is looked up lazily through SetInitials before its first use, because the pool,
 * the UI and the player all come from it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Keycard_Pocket : MonoBehaviour
{
    #region Variables

    [Header("On Pocket")]
    [SerializeField]
    private KeycardType_Bool_Dictionary dicKeycardOnPocket = new();

    [Header("Event")]
    [SerializeField]
    private List<KeycardEvent> listKeycardOnTakeEvents = null;

    [Header("Interactable Panel")]
    [SerializeField]
    private List<InteractablePanel> listInteractablePanelToCheck = new List<InteractablePanel>();

    private SceneController sceneController;
    #endregion

    #region Unity Methods

    /// <summary>
    /// Caches the SceneController on first call; this needs an object tagged "MainCameraParent"
    /// that carries that component.
    /// </summary>
    private void SetInitials()
    {
        if (sceneController != null)
            return;
        var gameObjMainCameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = gameObjMainCameraParent.GetComponent<SceneController>();
    }

    #endregion

    #region Setters and Getters

    /// <summary>
    /// An absent type gives false; a present one gives its stored flag, which is false after
    /// RemoveKeycard.
    /// </summary>
    public bool KeycardsMatched(KeycardType keycardType)
    {
        if (!dicKeycardOnPocket.Contains(keycardType))
            return false;

        return dicKeycardOnPocket[keycardType];
    }

    public KeycardType_Bool_Dictionary Get_KeycardOnPocket()
    {
        return dicKeycardOnPocket;
    }

    public List<KeycardEvent> Get_KeycardOnTakeEvents()
    {
        return listKeycardOnTakeEvents;
    }

    public List<InteractablePanel> Get_InteractablePanelToCheck()
    {
        return listInteractablePanelToCheck;
    }

    /// <summary>
    /// A null argument is ignored and the current dictionary stays; any other value replaces the
    /// reference.
    /// </summary>
    public void Set_KeycardOnPocket(KeycardType_Bool_Dictionary param)
    {
        if (param == null)
            return;
        dicKeycardOnPocket = param;
    }

    public void Set_KeycardOnTakeEvents(List<KeycardEvent> param)
    {
        listKeycardOnTakeEvents = param;
    }

    public void Set_InteractablePanelToCheck(List<InteractablePanel> param)
    {
        listInteractablePanelToCheck = param;
    }
    #endregion

    #region Pub Methods

    // Drop keycards on the _latest position
    public void DropKeycards()
    {
        SetInitials();
        foreach (KeycardType keycardType in dicKeycardOnPocket.Keys)
        {
            // Check if keycard is present 
            if (!dicKeycardOnPocket[keycardType])
                continue;

            // Entries whose flag is false were skipped above, so only held keycards become
            // pickups.
            var gameObj = sceneController.objectPool.GetObj_Pickup(PickupTypes.Keycard, transform.position);
            var pickup = gameObj.GetComponentInChildren<Pickup>();
            pickup.Keycard_SetObj(keycardType);

        }

        // Clear keycards after drop
        ClearKeycards();
    }

    // Clear keycards from list
    public void ClearKeycards()
    {
        // Removes entries entirely, whereas RemoveKeycard keeps the type with a false flag.
        dicKeycardOnPocket.Clear();
    }

    // Remove keycard from player
    public void RemoveKeycard(KeycardType keycardType)
    {
        if (!dicKeycardOnPocket.Contains(keycardType))
            return;

        // The key stays in the dictionary, so later Contains checks still succeed while
        // KeycardsMatched returns false.
        dicKeycardOnPocket[keycardType] = false;
    }

    public void RemoveInteractablePanel(InteractablePanel interactablePanel)
    {
        SetInitials();

        if (!listInteractablePanelToCheck.Contains(interactablePanel))
            return;

        listInteractablePanelToCheck.Remove(interactablePanel);
        // Once the last tracked panel is removed, the keycards UI is closed.
        if (listInteractablePanelToCheck.Count <= 0)
        {
            sceneController.uiController.keycards.CloseUI();
        }
    }

    // Add keycard to the list of player's keycards
    public void TakeKeycard(KeycardType keycardType)
    {
        // Check if list already contains this key, if yes, edit it
        if (dicKeycardOnPocket.Contains(keycardType))
        {
            dicKeycardOnPocket[keycardType] = true;
        }
        // If no, add new item
        else
        {
            dicKeycardOnPocket.Add(keycardType, true);
        }

        // Control all the take events and trigger if there is any
        foreach (KeycardEvent keycardEvent in listKeycardOnTakeEvents)
        {
            if (keycardEvent.keycard != keycardType)
                continue;

            if (keycardEvent.events != null)
                keycardEvent.events.Invoke();

            // Only the first event entry for this type is considered; an entry with null events
            // still ends the search.
            break;
        }

        CheckInteractablePanels();
    }

    // Check all panels that can be interacted
    public void CheckInteractablePanels()
    {
        SetInitials();
        // Check if panel can be unlocked with new byref keycard
        foreach (InteractablePanel interactablePanel in listInteractablePanelToCheck)
        {
            // Activate panel interaction
            if (interactablePanel.KeycardsMatched())
            {
                interactablePanel.ActivateInteractBtn();
            }

            // The sync runs for every panel, matched or not, and uses the player's keycardPocket
            // from the scene controller rather than necessarily this instance.
            sceneController.uiController.keycards.SynchKeycards(interactablePanel, sceneController.pScript.keycardPocket);
        }
    }

    /// <summary>
    /// Serializable so that type/event pairs can be set up in the Inspector list.
    /// </summary>
    [System.Serializable]
    public class KeycardEvent
    {
        public KeycardType keycard;
        public UnityEvent events;
    }
    #endregion
}
