using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Decides when a level is won: the first frame of play in which CanEndGame holds ends the level
	/// with success.
	/// </summary>
	public abstract class GameFinishMonitor : MonoBehaviour
	{
		protected abstract bool CanEndGame();

		protected virtual void Update()
		{
			if (GameManager.Instance.GameState == GameState.Playing && !GameManager.Instance.IsPaused && CanEndGame())
			{
				GameManager.Instance.PlayEndGameAnimation(GameResult.Success);
			}
		}

		protected virtual void OnDestroy()
		{
		}
	}
}
