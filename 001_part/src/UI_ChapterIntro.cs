/*
 * Pauses the game while the chapter intro is active. Enabling it freezes time, marks the UI paused
 * and registers a play block with the SceneController, and disabling it removes that block.
 */
using UnityEngine;

public class UI_ChapterIntro : MonoBehaviour
{
    [Header("Parent")]
    public UIController uiController;

    private SceneController sceneController;

    private void SetIntials() {
        if (sceneController != null) {
            return;
		}

		GameObject mainCamParent = GameObject.FindGameObjectWithTag("MainCameraParent");
		sceneController = mainCamParent.GetComponent<SceneController>();
    }
    private void OnEnable() {
        SetIntials();

        uiController.paused = true;
        Time.timeScale = 0;
        sceneController.PreventPlaying_AddObj(this.ToString());
    }
    private void OnDisable() {
        sceneController.PreventPlaying_RemoveObj(this.ToString());
    }
}
