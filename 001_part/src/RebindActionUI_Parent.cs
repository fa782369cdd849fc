using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Samples.RebindUI;
using UnityEngine.Events;

/// <summary>
/// Handles the reset to default functionality for all input action UI elements.
/// </summary>
public class RebindActionUI_Parent : MonoBehaviour
{
    [SerializeField]
    private List<RebindActionUI> listRebindActionUI = null;

    [SerializeField]
    private UnityEvent event_Reset = null;

    [HideInInspector]
    public MenuInputActions controls = null;

    #region Initializing
    private void Awake()
    {
        controls = new MenuInputActions();
        // The default menu action resets every binding, not just the selected row.
        controls.menu.@default.performed += ctx =>
        {
            ResetToDefault_All();
        };
    }

    private void OnEnable()
    {
        // The menu controls are active only while this panel is enabled, so the reset shortcut
        // does nothing elsewhere.
        controls.Enable();
    }

    private void OnDisable()
    {
        controls.Disable();
    }
    #endregion

    /// <summary>
    /// Resets all input actions to their default values.
    /// </summary>
    public void ResetToDefault_All()
    {
        UserInput userInput = Singleton<UserInput>.Instance;
        // Overrides must be cleared before the UI refresh below, or rows would redraw with the old
        // bindings.
        userInput.SetActions_Reset();

        // Update the UI for all input actions.
        UpdateAllInputUI();

        // Invoke any additional reset event logic if assigned.
        if (event_Reset != null)
        {
            event_Reset.Invoke();
        }
    }

    /// <summary>
    /// Updates the UI for all input actions.
    /// This is useful after performing a bulk rebinding operation.
    /// </summary>
    public void UpdateAllInputUI()
    {
        // Each row redraws through its bulk-rebind event; rows with no listeners are skipped by
        // the null check.
        foreach (var rebindUI in listRebindActionUI)
        {
            // Trigger the complete bulk rebind event for each UI element.
            rebindUI.completeBulkRebindEvent?.Invoke();
        }
    }
}
