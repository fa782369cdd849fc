/// <summary>
/// Where a repeating background object sits in its row. No script names a member; the value is
/// set on the object.
/// </summary>
public enum BackroundObjOrderTag
{
}
