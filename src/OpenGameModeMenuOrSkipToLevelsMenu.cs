/*
 * When pressed, opens the game-mode menu if the Baby, Kids or Fun level item, or its dependencies,
 * is purchased. Otherwise it sets difficulty to Normal and goes straight to the levels menu,
 * skipping the mode choice.
 */
using IAP;

public class OpenGameModeMenuOrSkipToLevelsMenu : ButtonCommand
{
    public string levelsMenuName = "Levels";
    public string gameModeMenuName = "GameMode";

	protected override void HandlePressed (Button button)
	{
		base.HandlePressed (button);
        if (StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_level_Baby) || StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_level_Kids) || StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_level_Fun))
        {
            MenuManager.Instance.OpenMenu(gameModeMenuName, true);
        }
        else
        {
            Settings.GameSettings.Instance.levelSettings.GameDifficulty = GameDifficulty.Normal;
            MenuManager.Instance.OpenMenu(levelsMenuName, true);
        }
	}
}
