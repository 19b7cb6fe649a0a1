// Stand-in for the vehicle-physics asset's HeliController: the helicopter in play (Instance).
using UnityEngine;

public class HeliController : MonoBehaviour
{
    public static HeliController Instance;

    void Awake()
    {
        Instance = this;
    }
}
