/// <summary>
/// Currencies: coins and two emotion kinds; Coin is 0 and the default.
/// </summary>
public enum CurrencyType
{
    Coin,
    EmotionNegative,
    EmotionPositive
}
