/*
 * Registers itself with the scene controller at Start, then relays alarm-on and alarm-off calls to
 * two inspector-assigned events that run whatever responses are wired to them.
 */
using UnityEngine;
using UnityEngine.Events;

public class AlarmObj : MonoBehaviour
{
    [SerializeField] UnityEvent event_TriggerOnAlarm = null;

    [SerializeField] UnityEvent event_TriggerOnAlarmOff = null;

    
    private SceneController sceneController;


    void Start()
    {
        // Get controller
        GameObject mainCameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCameraParent.GetComponent<SceneController>();

        sceneController.AlarmObj_AddToList(this);
    }

    public void Alarm_Trigger()
    {
        // Null-conditional, so an unassigned event is skipped.
        event_TriggerOnAlarm?.Invoke();
    }
    public void AlarmOff_Trigger()
    {
        event_TriggerOnAlarmOff?.Invoke();
    }
}
