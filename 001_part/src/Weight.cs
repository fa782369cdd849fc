using UnityEngine;

/// <summary>
/// How heavy an object is: a weight elevator sinks under it, and heavier enemies are lifted less by
/// the gravity power.
/// </summary>
public class Weight : MonoBehaviour
{
    public float weight = 30f;
}
