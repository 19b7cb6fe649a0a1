/*
 * Gets and sets the text of the exSpriteFont on the same object.
 */
using UnityEngine;

/// <summary>
/// Text of the exSpriteFont on this object.
/// </summary>
[RequireComponent(typeof(exSpriteFont))]
public class Label : MonoBehaviour {
    private exSpriteFont spriteFont;

    public exSpriteFont SpriteFont {
        get {
            // The component is looked up once and then cached; RequireComponent keeps it on the
            // object.
            if (spriteFont == null) {
                spriteFont = GetComponent<exSpriteFont>();
            }

            return spriteFont;
        }
    }

    public string Text {
        get { return SpriteFont.text; }
        set { SpriteFont.text = value; }
    }
}
