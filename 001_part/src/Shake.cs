using UnityEngine;

/// <summary>
/// Shakes shakingTransform (this transform unless set) around its local position for a while, then
/// puts it back. Only the shake's own offset is added and removed, so other movement is kept. A
/// camera does not shake while screen shake is off in the settings.
/// </summary>
public class Shake : MonoBehaviour
{
    public Transform shakingTransform;
    [Range(0f, 1f)] public float shakeDuration = 0.1f;
    [Tooltip("Amount used when ShakeIt is called without one.")]
    [Range(0f, 10f)] public float shakeAmountFix = 0.1f;

    /// <summary>
    /// True while a shake runs.
    /// </summary>
    [HideInInspector] public bool shake;

    float timeLeft;
    float amount;
    Vector2 direction;
    Vector3 offset;

    void Awake()
    {
        if (shakingTransform == null)
        {
            shakingTransform = transform;
        }
    }

    void OnDisable()
    {
        ShakeStop();
    }

    void Update()
    {
        if (!shake)
        {
            return;
        }

        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0f)
        {
            ShakeStop();
            return;
        }

        // Along a direction the offset moves back and forth on that line; without one it moves
        // anywhere within the amount.
        Vector3 newOffset;
        if (direction == Vector2.zero)
        {
            newOffset = new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0f);
        }
        else
        {
            newOffset = (Vector3)(direction.normalized * Random.Range(-amount, amount));
        }

        shakingTransform.localPosition += newOffset - offset;
        offset = newOffset;
    }

    /// <summary>
    /// Shakes with this component's own duration and amount.
    /// </summary>
    public void ShakeIt()
    {
        ShakeIt(shakeDuration, shakeAmountFix, Vector2.zero);
    }

    public void ShakeIt(float duration, float amount)
    {
        ShakeIt(duration, amount, Vector2.zero);
    }

    /// <summary>
    /// A new shake replaces a running one; a zero direction shakes on both axes.
    /// </summary>
    public void ShakeIt(float duration, float amount, Vector2 direction)
    {
        if (duration <= 0f || amount <= 0f)
        {
            return;
        }
        if (GetComponent<Camera>() != null && !SaveSystem.Load_Settings_General().screenShake)
        {
            return;
        }

        timeLeft = duration;
        this.amount = amount;
        this.direction = direction;
        shake = true;
    }

    public void ShakeStop()
    {
        if (shakingTransform != null)
        {
            shakingTransform.localPosition -= offset;
        }
        offset = Vector3.zero;
        timeLeft = 0f;
        shake = false;
    }
}
