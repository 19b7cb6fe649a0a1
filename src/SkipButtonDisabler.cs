/*
 * After each game finish or level data reload, sets the object to state if the next level exists
 * and is not locked, and to the opposite if it is locked.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class SkipButtonDisabler : MonoBehaviour
{
	public bool state;

	private void Awake()
	{
		GameManager.Instance.GameFinished += HandleLevelDataReloaded;
		GameManager.Instance.LevelDataReloaded += HandleLevelDataReloaded;
	}

	private void OnDestroy()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.LevelDataReloaded -= HandleLevelDataReloaded;
			GameManager.Instance.GameFinished -= HandleLevelDataReloaded;
		}
	}

	/// <summary>
	/// The current level is the last when nextLevelIndex reaches Count. For example, with
	/// LevelIndex 4 and Count 5, the next index is 5, the level is last, and the object gets state.
	/// </summary>
	private void HandleLevelDataReloaded()
	{
		int nextLevelIndex = GameManager.Instance.LevelIndex + 1;

		if (nextLevelIndex < GameManager.Instance.CurrentModeScoreData.Count)
		{
			LevelState nextLevelState = GameManager.Instance.CurrentModeScoreData[nextLevelIndex].LevelState;

			if (nextLevelState != LevelState.Locked)
				gameObject.SetActive(state);
			else
				gameObject.SetActive(!state);
		}
		else
			gameObject.SetActive(state);
	}
}
