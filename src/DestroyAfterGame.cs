/*
 * Destroys its game object when the game manager raises its restart event, and unsubscribes on
 * destruction while the manager still exists.
 */
using ParkingGame.Gameplay;
using UnityEngine;

public class DestroyAfterGame : MonoBehaviour
{
	void Start ()
	{
		GameManager.Instance.GameRestart += HandleGameRestart;
	}

	void OnDestroy ()
	{
		if (GameManager.Instance != null) {
			GameManager.Instance.GameRestart -= HandleGameRestart;
		}
	}

	void HandleGameRestart ()
	{
		Destroy(gameObject);
	}
}
