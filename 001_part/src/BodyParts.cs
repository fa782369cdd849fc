/*
 * Exposes the head and feet transforms assigned in the Inspector, either as the Transform itself
 * or as its current world position.
 */
using UnityEngine;

public class BodyParts : MonoBehaviour {
    [SerializeField] private Transform head;
    [SerializeField] private Transform feet;

    public Transform GetTransform_Head() {
        return head;
    }
    public Vector3 GetPos_Head() {
        return head.position;
    }

    public Transform GetTransform_Feet() {
        return feet;
    }
    public Vector3 GetPos_Feet() {
        return feet.position;
    }
}
