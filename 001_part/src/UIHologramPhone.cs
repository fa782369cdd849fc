/*
 * Shows or hides a hologram phone with a speaker portrait. SetActive does nothing when the state
 * is unchanged. Opening plays one sound for "Sidekick" or "Chief" and another for every other
 * speaker; closing clears the speaker and hides the portrait. SetPortrait swaps the sprite only
 * for a new speaker that has an entry in the dictionary.
 */
using Febucci.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIHologramPhone : MonoBehaviour
{
    private bool active = false;

    [Header("Holder")] [SerializeField] private GameObject holder;

    [Header("Dialogue Box")] public UIDialogueParent dialogueParent;

    [Header("Portrat")] [SerializeField] private Image imgPortrait;

    [Header("Sprite")] [SerializeField] private StringSpriteDictionary dicSpeakerSprite;

    private string speakerCur = "";

    private SceneController sceneController;

    private void SetInitials()
    {
        if (sceneController != null)
            return;

        GameObject mainParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainParent.GetComponent<SceneController>();
    }

    public void SetActive(bool state)
    {
        if (active == state)
            return;
        active = state;

        SetInitials();

        holder.SetActive(state);

        if (state)
        {
            // The sound depends on the speaker last set by SetPortrait, so a portrait set before
            // opening chooses the sound; with no speaker set, the enemy sound plays.
            if (speakerCur == "Sidekick" ||
                speakerCur == "Chief")
                sceneController.soundScript.Play_UI_HologramOpen();
            else
                sceneController.soundScript.Play_UI_HologramOpen_Enemy();
        }
        else
        {
            speakerCur = "";
            imgPortrait.gameObject.SetActive(state);
        }
    }

    public void SetPortrait(string speaker)
    {
        //Needs change?
        if (speakerCur == speaker)
            return;

        //Speaker don't have a sprite?
        if (!dicSpeakerSprite.ContainsKey(speaker))
            return;

        imgPortrait.sprite = dicSpeakerSprite[speaker];
        imgPortrait.gameObject.SetActive(true);
        speakerCur = speaker;
    }
}
