/// <summary>
/// Pickup kinds: health and weapons 0 to 5, then spaced groups from 10 up to Empty at 99.
/// </summary>
public enum PickupTypes
{
    Health,
    Pistol,
    Shotgun,
    Boomerang,
    Revolver,
    StickyBomb,

    ThrowableObj = 10,

    Keycard = 20,
    Upgrade = 30,
    AnomalyCoin = 40,
    ItemBox = 50,

    Interact = 90,
    Empty = 99
}
