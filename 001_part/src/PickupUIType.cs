/// <summary>
/// Shapes for pickup UI: circle or triangle; Circle is the default.
/// </summary>
public enum PickupUIType
{
    Circle,
    Triangle,
}
