/// <summary>
/// Content menus replace each other and keep a history; popups stack over them.
/// </summary>
public enum MenuWindowType
{
    Content,
    PopupWindow
}
