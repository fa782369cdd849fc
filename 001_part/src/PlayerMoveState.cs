/// <summary>
/// Player movement states, from standing still through running, walking, jumping, dodging and
/// falling.
/// </summary>
public enum PlayerMoveState
{
    NoMovement,
    Run,
    Walk,
    Jump,
    Dodge,
    Fall
}
