/// <summary>
/// Menu navigation layouts: a single column or row, and two directional orders.
/// </summary>
public enum UI_NavigationType
{
    OneColumn = 0,
    OneRow,
    LeftToRight,
    TopToDown,

}
