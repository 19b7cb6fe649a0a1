/*
 * At game start this plays the start-up particle burst and, 0.6 s later, the smog. From game start
 * on, Update sets the smog's start speed to FlyScript.speedAirPlane every frame, so the speed of 1
 * set when the smog begins lasts at most one frame. Instance finds the scene's component on first
 * use and caches it.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class ConcordeEngineSmog : MonoBehaviour
{
    private static ConcordeEngineSmog instance;
    public ParticleSystem smog;
    private bool isShow;
    public ParticleSystem startEngine;
    

    public static ConcordeEngineSmog Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ConcordeEngineSmog)) as ConcordeEngineSmog;
            }
            return instance;
        }
    }

    private void Start()
    {
        GameManager.Instance.GameStarted += HandleGameStarted;
    }

    private void HandleGameStarted()
    {
        isShow = true;
        startEngine.Play();
        Invoke("StartEngine", 0.6f);
    }

    private void StartEngine()
    {
        smog.startSpeed = 1;
        smog.startSize = 0.1f;
        smog.Play();
    }

    void Update()
    {
        if (isShow)
        {
            smog.startSpeed = FlyScript.speedAirPlane;
            smog.startSize = 0.1f;
        }
    }


}
