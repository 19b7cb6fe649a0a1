/*
 * Serializable propeller audio settings: sound source, pitch limits and multiplier.
 */
using UnityEngine;

[System.Serializable]
public class PropellerSound
{
    public AudioSource sound;
    public float pitchMin = 0.5f;
    public float pitchMax = 2;
    public float pitchMultiplier = 0.8f;
}
