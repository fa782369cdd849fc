/*
 * One entry of a UIMenuGroup, holding its type, availability, events and optional slider or
 * checkbox parts. The group calls Confirm, Confirm_Left, Confirm_Right or the slider steps on it.
 * Slider changes round the value, update its label and play a slider sound through the group's
 * menuParent, except when the main menu controller or scene controller reports being at scene
 * start.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class UIMenuItem : MonoBehaviour
{
    [Header("Detail")]
    public MenuItemType menuItemType;
    public enum MenuItemType
    {
        Confirm,
        Horizontal,
        Vertical,
        Slider,
        Checkbox,
    }

    /// <summary>
    /// UIMenuGroup refuses confirm and left or right changes on an item whose available is false.
    /// </summary>
    [Tooltip("If false, player can't change item value. (E.g. settings while in game.)")]
    public bool available;


    [Header("Event")]
    [SerializeField] private UnityEvent event_Confirm;
    [SerializeField] private UnityEvent event_ConfirmLeft;
    [SerializeField] private UnityEvent event_ConfirmRight;
    public UnityEvent event_OnHover;


    [Header("Text")]
    public UITextItem textItem;
    public UITextItem textItemAlt;


    [Header("Slider - Child")]
    public Slider slider;
    [SerializeField] private TextMeshProUGUI txtSliderValue;

    [Header("Slider - Detail")]
    [Range(0, 100)]
    [SerializeField] private int sliderUnitChangeValue;

    [Header("Slider - Child")]
    [SerializeField] private GameObject checkbox;
    [SerializeField] private Image imgCheckboxFill;
    [HideInInspector]
    public bool checkboxFillState;


    private UIMenuGroup menuGroup;

    /// <summary>
    /// Caches the UIMenuGroup from the direct parent transform once, so the item must sit directly
    /// under its group.
    /// </summary>
    private void SetInitials()
    {
        if (menuGroup != null)
        {
            return;
        }

        menuGroup = transform.parent.GetComponent<UIMenuGroup>();
    }

    /// <summary>
    /// A checkbox toggles its fill before event_Confirm fires, so listeners see the new state.
    /// </summary>
    public void Confirm()
    {
        if (menuItemType == MenuItemType.Checkbox)
        {
            CheckBox_FillState(!checkboxFillState);
        }

        event_Confirm?.Invoke();
    }
    public void Confirm_Left()
    {
        event_ConfirmLeft?.Invoke();
    }
    public void Confirm_Right()
    {
        event_ConfirmRight?.Invoke();
    }

    // For horizontal values (more than one possibilities), use setted left or right value.
    public bool IsSlider()
    {
        return slider != null;
    }
    /// <summary>
    /// Steps down by sliderUnitChangeValue; for example 50 with a step of 10 becomes 40. It does
    /// nothing once the value is at the minimum.
    /// </summary>
    public void SliderValueUpdate_Left()
    {
        if (slider.value <= slider.minValue)
        {
            return;
        }

        SliderValue_Set(slider.value - sliderUnitChangeValue);
    }
    public void SliderValueUpdate_Right()
    {
        if (slider.value >= slider.maxValue)
        {
            return;
        }

        SliderValue_Set(slider.value + sliderUnitChangeValue);
    }
    /// <summary>
    /// Rounds to a whole number (42.6 becomes 43) before the value is shown. SetInitials must run
    /// before menuGroup is used.
    /// </summary>
    public void SliderValue_Set(float value)
    {
        value = Mathf.Round(value);

        slider.value = value;
        txtSliderValue.text = value.ToString();

        SetInitials();

        if (menuGroup.menuParent.uiController_MainMenu != null)
        {
            menuGroup.menuParent.uiController_MainMenu.SetInitials();

            if (menuGroup.menuParent.uiController_MainMenu.IsAtSceneStart() == false)
            {
                menuGroup.menuParent.soundController.Play_UI_Menu_Slider();
            }
        }
        else
        {
            if (menuGroup.menuParent.sceneController.IsAtSceneStart() == false)
            {
                menuGroup.menuParent.soundController.Play_UI_Menu_Slider();
            }
        }
    }

    /// <summary>
    /// Stores the state and shows or hides the fill image to match it.
    /// </summary>
    public void CheckBox_FillState(bool state)
    {
        checkboxFillState = state;
        imgCheckboxFill.gameObject.SetActive(checkboxFillState);
    }
}
