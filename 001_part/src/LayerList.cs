/// <summary>
/// The project's physics layer numbers, compared with GameObject.layer: 8 holds the player's body
/// and 11 the enemies' bodies.
/// </summary>
public enum LayerList
{
    playerLayer = 8,
    enemyLayer = 11
}
