// Stand-in for ex2D 1.x's exSpriteAnimation: plays sprite animation clips; holds the clip, frame and play state.
using UnityEngine;

public class exSpriteAnimation : MonoBehaviour
{
    public exSpriteAnimClip defaultAnimation;

    public string currentAnimation { get; private set; }
    public int frame { get; private set; }
    public bool isPlaying { get; private set; }

    public void PlayDefault()
    {
        if (defaultAnimation != null)
        {
            currentAnimation = defaultAnimation.name;
            frame = 0;
            isPlaying = true;
        }
    }

    /// <summary>Shows the given frame of the named clip and stops playing.</summary>
    public void SetFrame(string name, int index)
    {
        currentAnimation = name;
        frame = index;
        isPlaying = false;
    }
}
