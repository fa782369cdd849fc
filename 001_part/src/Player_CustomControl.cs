/*
 * Runs a hammer action from the hammer input with a cooldown between presses. The input callback
 * hides the prompt text, invokes event_Hammer, and starts a delay that re-enables input and shows
 * the prompt again. A delay cut short by disabling the component is restarted when it is enabled
 * again, so input cannot stay locked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Player_CustomControl : MonoBehaviour
{
    [Header("Event")]
    [SerializeField] private UnityEngine.Events.UnityEvent event_Hammer;

    [Header("UI")]
    [SerializeField] private UITextItem txtInput;

    [Header("Timig")]
    [SerializeField] [Range(0f, 2f)] private float delayBetweenInput;
    /// <summary>
    /// True while the cooldown runs; presses in this window are dropped.
    /// </summary>
    private bool delayActive;

    private PlayerInputActions controls;

    private void Awake ()
    {
        controls = new PlayerInputActions();
        // The hammer action's performed event is hooked once here; Enable and Disable only switch
        // the action map on and off.
        controls.gameplay.hammer.performed += ctx => InputAction_Hammer();
    }

    private void OnEnable ()
    {
        controls.Enable();

        // OnDisable stops the coroutine while delayActive may still be true, so the delay is run
        // again to clear it.
        if (delayActive)
        {
            StartCoroutine(Coroutine_Delay());
        }
    }

    private void OnDisable ()
    {
        controls.Disable();

        StopAllCoroutines();
    }

    private void InputAction_Hammer ()
    {
        if (delayActive)
        {
            return;
        }

        // The prompt is hidden for the length of the cooldown, and Coroutine_Delay shows it again.
        txtInput.gameObject.SetActive(false);

        event_Hammer?.Invoke();

        delayActive = true;

        StartCoroutine(Coroutine_Delay());
    }

    private IEnumerator Coroutine_Delay ()
    {
        // delayBetweenInput ranges from 0 to 2 seconds in the Inspector. At 0, input reopens after
        // the coroutine's next resume.
        yield return new WaitForSeconds(delayBetweenInput);

        delayActive = false;

        txtInput.gameObject.SetActive(true);
    }
}
