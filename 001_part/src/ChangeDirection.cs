/*
 * Only holds two Inspector flags, one for turning right and one for turning left, and has no
 * behaviour.
 */
using UnityEngine;

public class ChangeDirection : MonoBehaviour {
    public bool changeDirectionToRight;
    public bool changeDirectionToLeft;
}
