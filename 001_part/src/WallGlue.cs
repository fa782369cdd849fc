using UnityEngine;

/// <summary>
/// Detail of a "WallGlue" surface that carries the player. exitForce: the player keeps the
/// surface's motion when leaving it.
/// </summary>
public class WallGlue : MonoBehaviour
{
    public bool exitForce = true;
}
