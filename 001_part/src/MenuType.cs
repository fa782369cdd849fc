/// <summary>
/// Menu kinds: main, upgrade and sub menus, with Empty as the default.
/// </summary>
public enum MenuType
{
    Empty,
    Main,
    Upgrade,
    SubMenu
}
