/// <summary>
/// Throwable pickup items; Empty is 0 and the default, and the rest count up from 1.
/// </summary>
public enum ThrowablePickupType
{
    Empty,
    Knife,
    Hammer,
    Crowbar,
    Wrench,
    Shuriken,
    Brass_Knuckles,
    Boot,
    StickyBomb,
}
