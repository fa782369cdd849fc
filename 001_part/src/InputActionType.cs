/// <summary>
/// Selects between the player and the menu input action sets.
/// </summary>
public enum InputActionType
{
    Player,
    Menu
}
