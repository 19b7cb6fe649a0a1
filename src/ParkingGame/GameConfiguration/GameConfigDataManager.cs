using DataManagement;

namespace ParkingGame.GameConfiguration
{
	/// <summary>
	/// Loads the game configuration from Resources/GameConfiguration/GameConfig once, and holds
	/// the config of the current mode.
	/// </summary>
	public class GameConfigDataManager : XMLResourcesDataManager
	{
		private readonly string configPath = "GameConfiguration/GameConfig";

		private static GameConfigDataManager instance;

		public static GameConfigDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameConfigDataManager();
				}
				return instance;
			}
		}

		private GameConfigDataManager()
		{
			Config = LoadData<GameConfig>(configPath);

			if (Config == null)
			{
				UnityEngine.Debug.LogError("Game configuration not found: " + configPath);
				Config = new GameConfig();
			}
		}

		public GameConfig Config { get; private set; }

		/// <summary>
		/// The config of the mode last loaded; null when that mode has none.
		/// </summary>
		public GameModeConfig ModeConfig { get; private set; }

		public void LoadGameModeConfig(GameMode gameMode)
		{
			GameModeConfig modeConfig;
			Config.ModeConfigs.TryGetValue(gameMode, out modeConfig);
			ModeConfig = modeConfig;
		}
	}
}
