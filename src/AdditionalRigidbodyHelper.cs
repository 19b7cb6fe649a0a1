/*
 * Wakes every sleeping Rigidbody on this object or its children each time the game manager reports
 * that a level has loaded, so those bodies start simulating again.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class AdditionalRigidbodyHelper : MonoBehaviour
{
    Rigidbody[] rigidbodies;
    // Use this for initialization
    void Awake()
    {
        // Collected once here, so rigidbodies added to the hierarchy later are never woken.
        rigidbodies = GetComponentsInChildren<Rigidbody>();
        GameManager.Instance.LevelLoaded += HandleLevelLoaded;
    }

    void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
        }
    }

    void HandleLevelLoaded()
    {
        for (int i = 0; i < rigidbodies.Length; i++)
        {
            if (rigidbodies[i].IsSleeping())
            {
                rigidbodies[i].WakeUp();
            }
        }
    }
}
