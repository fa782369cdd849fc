/*
 * Registers this object's BoxCollider2D in a list held by the SceneController found on the object
 * tagged MainCameraParent.
 */
using UnityEngine;

public class IgnoreCollide_Bullet : MonoBehaviour {
    #region Component
    private SceneController sceneController;
    #endregion

    #region Functions
    private void Awake() {
        GameObject obj = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = obj.GetComponent<SceneController>();

        BoxCollider2D col = GetComponent<BoxCollider2D>();

        // The Contains check keeps one entry per collider in the shared list.
        if (sceneController.listIgnoreBullets.Contains(col) == false) {
            sceneController.listIgnoreBullets.Add(col);
        }
    }
    #endregion
}
