/*
 * Fills keycard slots for a panel's required keycards, showing the keycard sprite for each one the
 * pocket matches and an empty sprite otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIKeycards : MonoBehaviour
{
    [SerializeField] private List<Image> listImgKeycards;
    [SerializeField] private Sprite spriteEmpty;

    private UIController uiController;

    private void SetInitials()
    {
        if (uiController != null)
            return;

        uiController = GetComponentInParent<UIController>();
    }

    public void SynchKeycards(InteractablePanel interactablePanel, Keycard_Pocket pocket)
    {
        SetInitials();

        // listImgKeycards needs at least as many images as there are required keycards; slots
        // beyond that count are not touched.
        for (int k = 0; k < interactablePanel.listRequiredKeycards.Count; k++)
        {
            KeycardType type = interactablePanel.listRequiredKeycards[k];

            Sprite keySprite = spriteEmpty;
            // With a null pocket, every slot gets the empty sprite.
            if (pocket != null && pocket.KeycardsMatched(type))
                keySprite = uiController.GetKeycardSprite(type);
            listImgKeycards[k].sprite = keySprite;
            listImgKeycards[k].gameObject.SetActive(true);
        }
    }

    public void CloseUI()
    {
        gameObject.SetActive(false);
    }
}
