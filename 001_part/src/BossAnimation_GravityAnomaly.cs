using UnityEngine;

/// <summary>
/// Sounds of the gravity anomaly boss, next to its animator so animation and boss scripts can play
/// them.
/// </summary>
public class BossAnimation_GravityAnomaly : MonoBehaviour
{
    SceneController sceneController;

    public void Sound_Play_BossGravityAnomaly_GravityChange()
    {
        if (sceneController == null)
        {
            sceneController = GameObject.FindGameObjectWithTag("MainCameraParent").GetComponent<SceneController>();
        }

        sceneController.soundScript.Play_BossGravityAnomaly_GravityChange(transform.position);
    }
}
