/*
 * Merges this object's child meshes into static batches once the level is loaded. Start combines
 * at once when there is no GameManager or the level is already loaded, and otherwise waits for the
 * LevelLoaded event.
 */
using UnityEngine;

namespace ParkingGame.Gameplay
{
	public class StaticBatchingAfterLevelLoaded : MonoBehaviour
	{
        // Use this for initialization
        void Start ()
		{
		    if (GameManager.Instance != null)
		    {
                if (GameManager.Instance.IsLevelLoaded)
                {
                    HandleLevelLoaded();
                }
                else
                {
                    GameManager.Instance.LevelLoaded += HandleLevelLoaded;
                }
            }
		    else
		    {
                HandleLevelLoaded();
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
                // Unsubscribing stops the manager from calling back into a destroyed object on a
                // later level load.
                GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
            }
	    }
	}
}
