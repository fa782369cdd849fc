/*
 * Forwards cinematic animation-event calls to the scene's sound script, mostly passing this
 * object's position at call time. The player-falling sound attaches to the player's SoundParent,
 * and the elevator-fall sound attaches to the serialized soundParent. The elevator-fall call keeps
 * its returned EventInstance so Stop_EventInstance1 can stop it later. SoundDetail wraps an FMOD
 * EventReference for inspector use.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

[System.Serializable]
public class SoundDetail {
    public EventReference eventRef;
}

public class CinematicSounds : MonoBehaviour
{
    [SerializeField] SoundParent soundParent;
    FMOD.Studio.EventInstance eventInstance1;

    SceneController sceneController;

    void Awake() {
        SetIntials();
    }

    void SetIntials() {
        if (sceneController != null) {
            return;
        }

        GameObject camParentObj = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = camParentObj.GetComponent<SceneController>();
    }


    #region Elevator AD Cinematic
    public void Play_ElevatorADCinematic_ADHit() {
        sceneController.soundScript.Play_ElevatorADCinematic_ADHit(transform.position);
    }

    public void Play_ElevatorADCinematic_PlayerFalling() {
        // The cached lookup is repeated here and does nothing once set, so this path still has a
        // controller if called before Awake.
        SetIntials();
        sceneController.soundScript.Play_ElevatorADCinematic_PlayerFalling(sceneController.pScript.soundParent.gameObject);
    }

    public void Play_ElevatorADCinematic_PlayerHitElevator() {
        sceneController.soundScript.Play_ElevatorADCinematic_PlayerHitElevator(transform.position);
    }

    public void Play_ElevatorADCinematic_ElevatorWarning() {
        sceneController.soundScript.Play_ElevatorADCinematic_ElevatorWarning(transform.position);
    }

    public void Play_ElevatorADCinematic_ElevatorBeforeFall() {
        sceneController.soundScript.Play_ElevatorADCinematic_ElevatorBeforeFall(transform.position);
    }

    public void Play_ElevatorADCinematic_ElevatorStop() {
        sceneController.soundScript.Play_ElevatorADCinematic_ElevatorStop(transform.position);
    }

    public void Play_ElevatorADCinematic_ElevatorFall() {
        // A second call overwrites the stored instance, so only the latest one can be stopped.
        eventInstance1 = sceneController.soundScript.Play_ElevatorADCinematic_ElevatorFall(soundParent.gameObject);
    }
    #endregion

    #region Zeppelin Artist Cinematic
    public void Play_Zeppelin_Explode() {
        sceneController.soundScript.Play_Zeppelin_Explode(transform.position);
    }
    public void Play_Zeppelin_Intro() {
        sceneController.soundScript.Play_Zeppelin_Intro();
    }
    #endregion

    #region Mini Wrestler Useless Gun
    public void Play_GravityChange() {
        sceneController.soundScript.Play_GravityChange();
    }
    #endregion

    public void Stop_EventInstance1() {
        sceneController.soundScript.StopEventInstance(eventInstance1);
    }
}
