/// <summary>
/// Flash kinds: stun, melee, unblockable melee and ranged; Stun is the default.
/// </summary>
public enum ColorFlashTypes
{
    Stun,
    Melee,
    NonBlockableMelee,
    Ranged
}
