/*
 * Dialogue choice button that toggles its selection frame and holds an optional UnityEvent;
 * InvokeEvent reports whether an event was present.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIDialogueBtn : MonoBehaviour
{
    public TextMeshProUGUI txtItem;
    [SerializeField] GameObject selectionFrame;
    public Image img_SelectionFrame;
    public Color clrEmotion;

    [SerializeField] UnityEvent events;

    public void Select(bool state = true)
    {
        selectionFrame.SetActive(state);
    }

    public void SetEvent(UnityEvent newEvents)
    {
        // A null argument clears the current event's listeners and drops it, so a later
        // InvokeEvent returns false.
        if (newEvents == null)
        {
            if (events == null)
                return;

            events.RemoveAllListeners();
            events = null;
        }
        else
            events = newEvents;
    }

    public bool InvokeEvent()
    {
        if (events == null)
            return false;
        
        events?.Invoke();
        return true;
    }
}
