using System.Text;

/// <summary>
/// Roman numerals for enemy levels, e.g. 4 gives "IV" and 14 gives "XIV". Zero or less gives an
/// empty string.
/// </summary>
public static class RomanNumeral
{
    static readonly int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
    static readonly string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

    public static string ToRoman(int number)
    {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < values.Length; i++)
        {
            while (number >= values[i])
            {
                result.Append(numerals[i]);
                number -= values[i];
            }
        }

        return result.ToString();
    }
}
