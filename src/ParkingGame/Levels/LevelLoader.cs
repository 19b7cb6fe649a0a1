using ParkingGame.Gameplay;

namespace ParkingGame.Levels
{
	public class LevelLoader
	{

		public LevelLoader ()
		{

		}

		public static void LoadLevel (string levelName)
		{

			MenuManager.Instance.CloseMenu ("Levels", false);
			MenuManager.Instance.CloseMenu ("BackgroundMenu", false);
			MenuManager.Instance.OpenMenu ("Loading", false);

			// Reload in place only when the game scene is open and is also the target; otherwise a
			// full scene load follows.
			if (GameManager.Instance != null && UnitySceneManager.CurrentSceneEquals (UnitySceneManager.GameSceneName) && levelName == UnitySceneManager.GameSceneName) {
				string curretSceneryName;
				GameConfiguration.GameConfigDataManager.Instance.Config.TryGetSceneryName (Settings.GameSettings.Instance.levelSettings.GameMode, Settings.GameSettings.Instance.levelSettings.LevelName, out curretSceneryName);

				string loadedSceneryName;
				GameConfiguration.GameConfigDataManager.Instance.Config.TryGetSceneryName (Settings.GameSettings.Instance.loadedLevelSettings.GameMode, Settings.GameSettings.Instance.loadedLevelSettings.LevelName, out loadedSceneryName);

				// A missing or empty scenery name never counts as a match. Another vehicle needs the
				// scene loaded again: the scene's parts for a vehicle are chosen as it loads.
				if (!string.IsNullOrEmpty (curretSceneryName) && curretSceneryName == loadedSceneryName
					&& Settings.GameSettings.Instance.levelSettings.VehicleType == Settings.GameSettings.Instance.loadedLevelSettings.VehicleType) {
					GameManager.Instance.LoadLevel ();
					// Clears the whole menu stack, Loading included.
					while (MenuManager.Instance.CurrentMenu != null) {
						MenuManager.Instance.GoBack (false);
					}

					return;
				}
			}

			UnitySceneManager.LoadUnityScene (levelName);
		}
	}
}
