// Stand-in for the vehicle-physics asset's BoatController: the boat in play (Instance) and its steering
// sensitivity and auto-reverse settings.
using UnityEngine;

public class BoatController : MonoBehaviour
{
    public static BoatController Instance;

    public float steerSensivity = 1f;
    public bool autoReverse;

    void Awake()
    {
        Instance = this;
    }
}
