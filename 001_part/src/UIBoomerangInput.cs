/*
 * Shows or hides a boomerang input text on request, and tries to show it each time this object is
 * enabled. Showing requires the saved boomerang equipment result, while hiding needs no extra
 * check.
 */
using UnityEngine;

public class UIBoomerangInput : MonoBehaviour
{
    #region Child component
    [Header("Component")]
    [SerializeField] UITextItem textItem;
    #endregion

    void OnEnable()
    {
        SetVisibility(true);
    }

    public void SetVisibility(bool state)
    {
        #region Go back if UI is not visible
        // With the UI visibility setting off, neither showing nor hiding happens, so the text
        // keeps its current state.
        if (!SaveSystem.GetSettings_General_UIVisibility())
        {
            return;
        }
        #endregion

        if (state)
        {
            #region Go back if player does not have boomerang equipment
            if (!SaveSystem.GetEquipmentResult(SaveData_Equipment_Key.Boomerang))
            {
                return;
            }
            #endregion
        }

        textItem.gameObject.SetActive(state);
    }
}
