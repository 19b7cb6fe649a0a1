// Stand-in for the UnityCar asset's SoundController: the engine sound settings (nothing is played).
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public float engineThrottlePitchFactor = 1f;
}
