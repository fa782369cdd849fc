/// <summary>
/// Contract for menus that refresh their menu items when asked.
/// </summary>
public interface IMenu
{
    public void Update_MenuItems();
}
