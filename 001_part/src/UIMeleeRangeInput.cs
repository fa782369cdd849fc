/*
 * Shows a melee input prompt on an enemy or another object. While feedback is active, being in
 * range gives full size in white, and being out of range gives half size in the half-visible
 * colour. Objects with no enemy show the "{hammer}" prompt if the player has the hammer; otherwise
 * they register themselves with the UI controller. When the UI visibility setting is off, the
 * first initialisation hides the children and disables this component, and the setters return
 * early.
 */
using TMPro;
using UnityEngine;

public class UIMeleeRangeInput : MonoBehaviour
{
    [SerializeField] private bool feedbackActive_OnEnable;
    private bool feedbackActive;

    [Header("Main Parent")] [SerializeField]
    private Enemy enemy; // Optional

    [Header("Component")] [SerializeField] private UITextItem textItem;

    [HideInInspector] public bool inMeleeRangeOfPlayer;

    private SceneController sceneController;

    private void Awake()
    {
        // Awake and OnEnable both call this; the guard makes only the first call do the lookup and
        // the visibility check.
        OnNewSceneEnable();
    }

    private void OnEnable()
    {
        OnNewSceneEnable();

        if (feedbackActive_OnEnable)
            feedbackActive = true;

        SetHammerUI_ForNonEnemies();
    }

    private void OnNewSceneEnable()
    {
        if (sceneController != null)
            return;

        GameObject mainParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainParent.GetComponent<SceneController>();

        //This will hide this UI in case the player wants no GUI
        if (!SaveSystem.GetSettings_General_UIVisibility())
        {
            // Hide all children
            foreach (Transform child in transform)
                child.gameObject.SetActive(false);
            // Hide gui
            enabled = false;
        }
    }

    public bool IsFeedbackActive()
    {
        return feedbackActive;
    }

    public void SetFeedbackActive(bool state)
    {
        // Calls made before initialisation are ignored.
        if (sceneController == null)
            return;

        feedbackActive = state;
    }

    public void SetMeleeRangeStatusOfPlayer(bool state)
    {
        //UI - No GUI 
        if (!SaveSystem.GetSettings_General_UIVisibility())
            return;

        inMeleeRangeOfPlayer = state;
        if (feedbackActive)
        {
            if (inMeleeRangeOfPlayer)
                UpdateEffectTextTo_FullVisible();
            else
                UpdateEffectTextTo_HalfVisible();

            SetVisibility(true);
        }
    }

    public void SetHammerUI_ForNonEnemies()
    {
        // Applies only to prompts that have a text item and no enemy.
        if (textItem == null || enemy != null)
            return;

        // Initialises the scene controller before its player script is read.
        sceneController.SetInitials();

        if (!sceneController.pScript.hasHammer)
        {
            //Add this UI to a list in case the player receives a hammer. 
            if (!sceneController.uiController.listMeleeRangeInputs_WithoutEnemy.Contains(this))
                sceneController.uiController.listMeleeRangeInputs_WithoutEnemy.Add(this);

            return;
        }

        //Hammer icon and position
        textItem.SetInitials();
        textItem.SetTextWithInput("{hammer}");
        UpdateEffectTextTo_HalfVisible();
        SetVisibility(true);
    }

    public void SetVisibility(bool state)
    {
        //UI - No GUI 
        if (!SaveSystem.GetSettings_General_UIVisibility())
            return;

        textItem.gameObject.SetActive(state);
    }

    public void UpdateEffectTextTo_FullVisible()
    {
        textItem.txtPro.fontSize = textItem.defaultFontSize;
        textItem.txtPro.color = Color.white;
    }

    public void UpdateEffectTextTo_HalfVisible()
    {
        // E.g. a default font size of 36 becomes 18.
        textItem.txtPro.fontSize = textItem.defaultFontSize * 0.5f;
        textItem.txtPro.color = Constants.ClrEffect_HalfVisible;
    }
}
