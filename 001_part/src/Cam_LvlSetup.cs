/*
 * Counter-rotates this object against the scene camera so that its orientation on screen stays
 * fixed. StickToCamRotation looks up the SceneController, stops any running loop, and starts a
 * coroutine that applies the inverse of the camera's world rotation once per frame.
 * StickToCamRotation_End stops that loop and applies one final update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cam_LvlSetup : MonoBehaviour {
    [HideInInspector] public SceneController sceneController;
    private Coroutine croutine_StickToCamRotation;

    private void SetInitials() {
        GameObject cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = cameraParent.GetComponent<SceneController>();
    }
    public void StickToCamRotation() {
        SetInitials();
        StickToCamRotation_End();
        croutine_StickToCamRotation = StartCoroutine(Coroutine_StickToCamRotation());
    }
    private IEnumerator Coroutine_StickToCamRotation() {
        while (true) {
            // Resumes after each frame has rendered, so each update uses the camera rotation
            // reached in that frame.
            yield return new WaitForEndOfFrame();
            UpdateWithCamRotation();
        }
    }
    private void UpdateWithCamRotation() {
        transform.localRotation = Quaternion.Inverse(sceneController.cam.transform.rotation);
    }
    public void StickToCamRotation_End() {
        if (croutine_StickToCamRotation == null) {
            return;
        }
        StopCoroutine(croutine_StickToCamRotation);
        croutine_StickToCamRotation = null;
        UpdateWithCamRotation();
    }
}
