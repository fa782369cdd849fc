/*
 * Drives a boss health slider whose maximum and current value are set by callers. Every public
 * method first caches the slider and its fill image from this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBossHealth : MonoBehaviour
{
    [Header("Child")]
    public Image imgHealthBorder;
    public Image imgShieldUI;
    public Animator animShieldUI;
    public Slider sliderShield;
    [HideInInspector]public Slider slider;
    [HideInInspector] public Image fillImg;

    void SetInitials()
    {
        // A cached slider means setup already ran, so the child hiding below happens only on the
        // first call that finds the slider.
        if (slider != null) return;

        slider = GetComponent<Slider>();
        fillImg = slider.fillRect.GetComponent<Image>();
        #region Visibility
        if (!SaveSystem.GetSettings_General_UIVisibility())
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }
        #endregion
    }

    #region Slider
    public void Slider_SetInitialValues(float healthMax)
    {
        SetInitials();
        // The maximum is set before the value because a Unity Slider clamps its value into the
        // min–max range. For example, raising the maximum to 500 first lets a value of 500 stick.
        slider.maxValue = healthMax;
        slider.value = healthMax;
    }

    public void Slider_SetMaxValue(float healthMax)
    {
        SetInitials();
        slider.maxValue = healthMax;
    }

    public void Slider_SetCurrentValue(float health)
    {
        SetInitials();
        slider.value = health;
    }
    #endregion

    #region On Death
    public void OnDeath()
    {
        SetInitials();
        slider.value = 0;
    }
    #endregion
}
