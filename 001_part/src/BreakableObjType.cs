/// <summary>
/// Normal is zero; TriggerOnly objects fire their events but never break.
/// </summary>
public enum BreakableObjType
{
    Normal,
    Glass,
    Pot,
    TriggerOnly
}
