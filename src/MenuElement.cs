/*
 * Base for menu components; it fills in the GameObjectAnimation and BoundsObject references from
 * its own GameObject when they are not assigned.
 */
using UnityEngine;

public class MenuElement : MonoBehaviour
{
    public GameObjectAnimation gameObjectAnimation;
    public BoundsObject boundsObject;

    /// <summary>
    /// False when no animation component is present or it has nothing defined.
    /// </summary>
    public bool IsAnimationPlayable
    {
        get
        {
            return gameObjectAnimation != null && gameObjectAnimation.IsDefined;
        }
    }

    protected virtual void Awake()
    {
        if (gameObjectAnimation == null)
        {
            gameObjectAnimation = GetComponent<GameObjectAnimation>();
        }

        if (boundsObject == null)
        {
            boundsObject = GetComponent<BoundsObject>();
        }
    }
}
