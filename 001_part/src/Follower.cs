using UnityEngine;

/// <summary>
/// Marks a character that follows the player through a level. A portal that has one set does not
/// open, so the level cannot end while the follower is there.
/// </summary>
public class Follower : MonoBehaviour
{
}
