using UnityEngine;

/// <summary>
/// A platform that a boss hand or a projectile button presses: it moves by moveRange on y and
/// stays there until MoveBack returns it to where it started. glueScript is the surface on top
/// that carries what stands on it.
/// </summary>
public class PressurePlatform : MonoBehaviour
{
    [Tooltip("Distance moved on y when pressed; negative moves down.")]
    [Range(-50, 50)] public float moveRange = -2f;
    [SerializeField] [Range(0, 50)] float moveSpeed = 8f;
    public PressureGlue glueScript;

    [HideInInspector] public bool pressed;
    /// <summary>
    /// True while returning to the start; a platform on its way back cannot be pressed.
    /// </summary>
    [HideInInspector] public bool onMoveBack;

    bool stayPressed;
    Vector3 basePos;
    SceneController sceneController;

    void Awake()
    {
        basePos = transform.position;
    }

    void FixedUpdate()
    {
        if (!pressed && !onMoveBack)
        {
            return;
        }

        Vector3 target = pressed ? basePos + new Vector3(0f, moveRange, 0f) : basePos;
        transform.position = Vector3.MoveTowards(transform.position, target, moveSpeed * Time.fixedDeltaTime);

        if (transform.position == target)
        {
            if (pressed && !stayPressed)
            {
                MoveBack();
            }
            else if (onMoveBack)
            {
                onMoveBack = false;
            }
        }
    }

    /// <summary>
    /// Starts moving by moveRange. With stayPressed the platform waits there for MoveBack,
    /// otherwise it returns by itself once it arrives.
    /// </summary>
    public void Press(bool stayPressed)
    {
        this.stayPressed = stayPressed;
        pressed = true;
        onMoveBack = false;
    }

    public void MoveBack()
    {
        if (!pressed)
        {
            return;
        }

        pressed = false;
        onMoveBack = true;

        if (sceneController == null)
        {
            sceneController = GameObject.FindGameObjectWithTag("MainCameraParent").GetComponent<SceneController>();
        }
        sceneController.soundScript.Play_PlatformPressure_MoveBack(transform.position);
    }
}
