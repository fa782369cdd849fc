/// <summary>
/// Input devices: gamepad is 0, keyboard is 1, and Empty is set apart at 9.
/// </summary>
public enum InputType
{
    Gamepad,
    Keyboard,
    Empty = 9
}
