/*
 * Plays the configured Sound through AudioManager; subclasses may override Play.
 */
using UnityEngine;

public class ObjectSound : MonoBehaviour
{
    public Sound sound;

    public virtual void Play()
    {
        AudioManager.Instance.Play(sound);
    }
}
