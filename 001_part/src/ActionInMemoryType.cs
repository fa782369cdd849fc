/// <summary>
/// An action the player asked for while busy, kept to run when possible. Empty is zero and means
/// none.
/// </summary>
public enum ActionInMemoryType
{
    Empty,
    RangedAttack_ThrowableObj,
    AnomalyPower_Coin
}
