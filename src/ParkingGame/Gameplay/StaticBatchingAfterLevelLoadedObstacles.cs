/*
 * Does the same static batching, but combines only when LevelLoaded is raised after Start; with no
 * GameManager it never combines.
 */
using UnityEngine;

namespace ParkingGame.Gameplay
{
	public class StaticBatchingAfterLevelLoadedObstacles : MonoBehaviour
	{
	    void Start ()
		{
            if (GameManager.Instance != null)
            {
                GameManager.Instance.LevelLoaded += HandleLevelLoaded;
            }
		}

	    private void HandleLevelLoaded()
	    {
            StaticBatchingUtility.Combine(gameObject);
        }

        private void OnDestroy()
	    {
            if (GameManager.Instance != null)
            {
                // Removing the handler stops later level loads from calling a destroyed object.
                GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
            }
	    }
    }
}
