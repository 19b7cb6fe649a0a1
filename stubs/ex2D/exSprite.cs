// Stand-in for ex2D 1.x's exSprite: an atlas sprite; holds its colour.
using UnityEngine;

public class exSprite : exSpriteBase
{
    public Color color = Color.white;
}
