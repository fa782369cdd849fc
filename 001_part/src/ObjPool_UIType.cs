/// <summary>
/// Pooled UI text item kinds, each pinned to a value 1 to 5; Empty is 0.
/// </summary>
public enum ObjPool_UIType
{
    Empty = 0,
    TextItem_Multiplier = 1,
    TextItem_Multiplier_Shield = 2,
    TextItem_Combo = 3,
    TextItem_EmotionPositive = 4,
    TextItem_EmotionNegative = 5
}
