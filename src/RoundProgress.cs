using System;
using UnityEngine;

/// <summary>
/// Round countdown: PlayProgress runs it for the given seconds of game time, after which
/// TimePassed is raised.
/// </summary>
public class RoundProgress : MonoBehaviour
{
    private float duration;
    private float elapsed;

    public bool IsRunning { get; private set; }

    public event Action TimePassed;

    public void PlayProgress(float time)
    {
        duration = time;
        elapsed = 0f;
        IsRunning = true;
    }

    public void StopProgress()
    {
        IsRunning = false;
    }

    private void Update()
    {
        if (!IsRunning)
        {
            return;
        }

        elapsed += Time.deltaTime;
        if (elapsed >= duration)
        {
            IsRunning = false;
            if (TimePassed != null)
            {
                TimePassed();
            }
        }
    }
}
