/// <summary>
/// Keycard colours, white and red; White is 0 and the default.
/// </summary>
public enum KeycardType
{
    White,
    Red
}
