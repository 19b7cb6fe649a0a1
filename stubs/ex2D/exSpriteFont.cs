// Stand-in for ex2D 1.x's exSpriteFont: bitmap-font text with gradient colours and outline. The font is a
// plain fixed-width one: every character advances CharWidth and every line is LineHeight high.
using UnityEngine;

public class exSpriteFont : exSpriteBase
{
    const float CharWidth = 16f;
    const float LineHeight = 32f;

    public string text = "";
    public Color topColor = Color.white;
    public Color botColor = Color.white;
    public bool useOutline;
    public bool useMultiline;

    string[] Lines()
    {
        string value = text ?? "";
        return useMultiline ? value.Split('\n') : new string[] { value.Replace("\n", "") };
    }

    protected override Vector2 Size()
    {
        string[] lines = Lines();
        int columns = 0;
        foreach (string line in lines)
        {
            columns = Mathf.Max(columns, line.Length);
        }
        return new Vector2(columns * CharWidth * scale.x, lines.Length * LineHeight * scale.y);
    }

    /// <summary>Local rect of the character at index in the text; a line break has no width.</summary>
    public Rect GetCharRect(int index)
    {
        string value = text ?? "";
        Rect bounds = boundingRect;
        int line = 0;
        int column = 0;
        for (int i = 0; i < index && i < value.Length; i++)
        {
            if (value[i] == '\n')
            {
                if (useMultiline)
                {
                    line++;
                    column = 0;
                }
            }
            else
            {
                column++;
            }
        }
        float charWidth = index < value.Length && value[index] != '\n' ? CharWidth * scale.x : 0f;
        float lineHeight = LineHeight * scale.y;
        return new Rect(bounds.xMin + column * CharWidth * scale.x, bounds.yMax - (line + 1) * lineHeight, charWidth, lineHeight);
    }
}
