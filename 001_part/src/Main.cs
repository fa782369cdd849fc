using UnityEngine;

/// <summary>
/// Fits the camera to the screen: UnitsSize is half the width of the view in world units, whatever
/// the screen's aspect ratio, and the camera's orthographic size follows from it.
/// </summary>
public class Main : MonoBehaviour
{
    public float UnitsSize = 5f;

    Camera cam;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }

    void Start()
    {
        ComputeResolution();
    }

    /// <summary>
    /// Sets the orthographic size from UnitsSize and the screen size; a 1920x1080 screen with
    /// UnitsSize 4 gives 2.25.
    /// </summary>
    public void ComputeResolution()
    {
        if (cam == null)
        {
            cam = GetComponent<Camera>();
        }
        if (cam == null || Screen.width <= 0 || Screen.height <= 0)
        {
            return;
        }

        cam.orthographicSize = UnitsSize * Screen.height / Screen.width;
    }

    /// <summary>
    /// Called after the resolution setting changed.
    /// </summary>
    public void ResolutionUpdated()
    {
        ComputeResolution();
    }
}
