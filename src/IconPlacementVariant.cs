/// <summary>
/// The menus whose screens hold cross-promotion icons, named by scene and menu.
/// </summary>
public enum IconPlacementVariant
{
	MenuScenePlayMenu,
	CommonSceneLevelsMenu,
	GameSceneEndGameMenu,
	MenuSceneGarageMenu
}
