/*
 * Serializable shake settings: duration and amount limited to 0–1 in the inspector, plus a
 * position offset.
 */
using UnityEngine;

[System.Serializable]
public class ShakeClass
{
    [Range(0f, 1f)] public float shakeDuration;
    [Range(0f, 1f)] public float shakeAmount;
    public Vector2 shakePos;
}
