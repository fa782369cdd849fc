/*
 * Makes its own GameObject the camera target through the SceneController found on the
 * MainCameraParent-tagged object in Awake, using the offset given here.
 */
using UnityEngine;

public class CamTarget : MonoBehaviour
{
    public Vector2 offset;
    public float zoom;

    [HideInInspector] public SceneController sceneScript;

    void Awake()
    {
        GameObject cameraParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = cameraParent.GetComponent<SceneController>();
    }

    public void MakeCamTarget()
    {
        sceneScript.camScript.ChangeTarget(this.gameObject, offset);
        // Adds the zoom to the camera's stored defaultUnitSize, so each call builds on the last. A
        // zoom of 0 leaves the size untouched.
        if (zoom != 0)
        {
            sceneScript.camScript.defaultUnitSize += zoom;
            sceneScript.camScript.Zoom(sceneScript.camScript.defaultUnitSize);
        }
    }
}
