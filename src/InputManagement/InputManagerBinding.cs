/*
 * Static handlers that turn menu open/close, scene load and game-manager events into input profile
 * states. Opening a menu in the game scene, or finishing a load into the menu scene, selects the
 * Menu profile. Closing the last menu in the game scene returns to Gameplay, but only while the
 * game is playing or waiting for a player.
 */
using ParkingGame.Gameplay;

namespace InputManagement
{
	public class InputManagerBinding
	{

		public static void Bind()
		{

			// GameStateChanged can only be hooked once GameManager's instance exists, so it is
			// subscribed from InstanceInit.
			GameManager.InstanceInit += HandleGameManagerInstanceInit;
			UnitySceneManager.LoadSceneFinished += HandleLoadSceneFinished;
			MenuManager.Instance.MenuOpen += HandleMenuOpen;
			MenuManager.Instance.MenuClosed += HandleMenuClosed;
		}

		static void HandleGameManagerInstanceInit ()
		{
			GameManager.Instance.GameStateChanged += HandleGameStateChanged;
		}

		static void HandleGameStateChanged (GameState gameState)
		{
		}

		static void HandleMenuOpen (MenuWindow menuWindow)
		{
			if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName))
			{
				InputManager.SetProfileState(ProfileState.Menu);
			}
		}

		static void HandleMenuClosed (MenuWindow menuWindow)
		{
			// Both conditions must hold, so closing one of several stacked windows, or closing a
			// window while a popup is open, keeps the Menu profile.
			if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.GameSceneName) && MenuManager.Instance.WindowsInCycle == 0 && MenuManager.Instance.CurrentPopupMenu == null)
			{
				if(GameManager.Instance.GameState == GameState.Playing || GameManager.Instance.GameState == GameState.WaitingForPlayer)
				{
					InputManager.SetProfileState(ProfileState.Gameplay);
				}
			}

		}

		static void HandleLoadSceneFinished (string sceneName)
		{

			if (UnitySceneManager.CurrentSceneEquals(UnitySceneManager.MenuSceneName))
			{
				InputManager.SetProfileState(ProfileState.Menu);
			}
		}
	}
}
