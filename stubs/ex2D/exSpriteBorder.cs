// Stand-in for ex2D 1.x's exSpriteBorder: a nine-sliced sprite sized by width and height.
public class exSpriteBorder : exSpriteBase
{
}
