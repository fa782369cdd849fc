/*
 * Each frame, scales this object in proportion to the UI camera's orthographic size relative to
 * 7.5, recomputing only when that size changes.
 */
using UnityEngine;

public class UIDynamicScaleWithMainCanvas : MonoBehaviour
{
    private float defaultCamSize = 7.5f;
    private float defaultScale;
    private float latestMainCamSize;
    private SceneController sceneScript;

    private void SetInitials()
    {
        if (sceneScript != null)
            return;

        GameObject mainParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneScript = mainParent.GetComponent<SceneController>();

        defaultScale = transform.localScale.y;
    }

    private void OnEnable()
    {
        UpdateScale();
    }

    private void Update()
    {
        UpdateScale();
    }

    private void UpdateScale()
    {
        SetInitials();

        float camSize = sceneScript.camScript.uiCam.orthographicSize;
        //  Not changed?
        if (camSize == latestMainCamSize)
            return;

        latestMainCamSize = camSize;

        //  Update size
        float scale = camSize / defaultCamSize;

        transform.localScale = new Vector3(scale, scale, 1);
    }
}
