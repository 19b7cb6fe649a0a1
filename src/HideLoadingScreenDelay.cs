/*
 * Hides this object once GameManager reports the level loaded, and unsubscribes from that event
 * when destroyed.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class HideLoadingScreenDelay : MonoBehaviour
{
	void Start()
	{
		GameManager.Instance.LevelLoaded += HandleLevelLoaded;
	}

	void HandleLevelLoaded()
	{
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
		}
	}
}
