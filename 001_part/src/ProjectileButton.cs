/*
 * A switch that ActivateLinkedObjs toggles. It flips `on`, then drives the linked moving objects,
 * doors, other buttons and electrified objects. When the button turns on it fires its UnityEvent.
 * It then updates the animator and shakes the camera and itself, and plays a sound through the
 * SceneController. Awake finds that SceneController through the object tagged "MainCameraParent".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ProjectileButton : MonoBehaviour
{
    /// <summary>
    /// These two fields are private and not serialized, so the values in use are the initializers:
    /// 0.05 amount and 0.1 s duration.
    /// </summary>
    [Header("Feedback")] [Range(0, 1)] private float shakeAmount = 0.05f;
    [Range(0, 1)] private float shakeDuration = 0.1f;


    [SerializeField]
    private bool on;

    /// <summary>
    /// When set, the button latches: once it is on, later activations return at once.
    /// </summary>
    [SerializeField] private bool dontClose;

    [SerializeField]
    private List<MovingObject> linkedObjList;

    [SerializeField] private List<Door> linkedDoorList;
    [SerializeField] private List<ProjectileButton> linkedProjectileBtnList;
    [SerializeField] private List<ElectrifiedObj> linkedElectrifiedObjList;

    [SerializeField] private UnityEvent triggerEvents_On;

    private SceneController sceneController;
    private Animator anim;
    private Shake shake;


    private void Awake()
    {
        // If no object has this tag, the next line throws a NullReferenceException.
        var sceneController_parent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = sceneController_parent.GetComponent<SceneController>();

        anim = GetComponent<Animator>();
        shake = GetComponent<Shake>();
        UpdateVisual();
    }


    /// <summary>
    /// Linked buttons only flip their state and animation here, so their own links are not
    /// triggered and chains do not cascade.
    /// </summary>
    private void ToggleVisual()
    {
        on = !on;
        UpdateVisual();
    }

    private void UpdateVisual()
    {
        anim.SetBool("on", on);
    }


    public void ActivateLinkedObjs()
    {
        if (dontClose && on) return;

        on = !on;

        ActivateMovingObj();
        ActivateDoor();
        ActivateProjectileBtn();
        ActivateElectrifiedObj();

        // The events run only on the transition to on.
        if (on) triggerEvents_On?.Invoke();


        UpdateVisual();
        sceneController.camShakeScript.ShakeIt(shakeDuration, shakeAmount, Vector2.zero);
        shake.ShakeIt();


        sceneController.soundScript.Play_ProjectileBtn_On(transform.position);
    }

    private void ActivateMovingObj()
    {
        foreach (var _obj in linkedObjList)
        {
            if (_obj == null) continue;


            // The branches are checked in order: a pressure script first, then waitForTrigger, and
            // otherwise a plain stop/continue toggle.
            if (_obj.pressureScript != null)
            {
                if (_obj.pressureScript.pressed)
                {
                    _obj.pressureScript.MoveBack();
                }
                else
                {
                    _obj.pressureScript.Press(true);
                }
            }
            else if (_obj.waitForTrigger)
            {
                if (_obj.wait)
                {
                    _obj.wait = false;
                }
                else
                {
                    // An object that is already moving has the sign of its speed flipped, which
                    // reverses its direction.
                    _obj.speed *= -1;
                }
            }
            else
            {
                // The wait flag is cleared before the toggle, so a waiting object resumes too.
                _obj.wait = false;
                if (_obj.stop)
                {
                    _obj.ContinueMoving();
                }
                else
                {
                    _obj.Stop();
                }
            }
        }
    }

    private void ActivateDoor()
    {
        foreach (var _obj in linkedDoorList)
        {
            if (_obj == null) continue;
            _obj.DoorToggle();
        }
    }

    private void ActivateProjectileBtn()
    {
        foreach (var _obj in linkedProjectileBtnList)
        {
            if (_obj == null) continue;
            _obj.ToggleVisual();
        }
    }


    private void ActivateElectrifiedObj()
    {
        foreach (var _obj in linkedElectrifiedObjList)
        {
            if (_obj == null) continue;

            // Inactive objects are only enabled on this call; later calls toggle their
            // electricity.
            if (!_obj.gameObject.activeInHierarchy)
            {
                _obj.gameObject.SetActive(true);
            }
            else
            {
                _obj.ElectricToggle();
            }
        }
    }
}
