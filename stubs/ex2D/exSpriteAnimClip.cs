// Stand-in for ex2D 1.x's exSpriteAnimClip: a named sprite animation asset.
using UnityEngine;

public class exSpriteAnimClip : ScriptableObject
{
}
