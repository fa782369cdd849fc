using UnityEngine;

/// <summary>
/// Parent of a wall's "LeftSide"/"RightSide" climb triggers. climbPos is where the player hangs,
/// from the trigger: x toward the wall, y up. mainParent, when set, carries the climbing player.
/// </summary>
public class WallSide : MonoBehaviour
{
    public Vector2 climbPos;
    public Transform mainParent;
}
