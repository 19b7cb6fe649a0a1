/*
 * Drives a title font and a star-count font, showing the count as "count/max", and fades both by
 * scaling their colors' alpha. Awake stores each font's bottom and top colors. Opacity always
 * scales these stored alphas, never the current ones, so a fade can rise again, and ResetColor
 * restores the stored pair. The title font is optional; the count font is expected to be set.
 */
using UnityEngine;

public class StarDisplay : MonoBehaviour 
{
    public exSpriteFont titleFont;
    public exSpriteFont starCountFont;

    private Color[] defaultTitleColors;
    private Color[] defaultCountColors;
    private int starCount;
    private int starMax;
    private float opacity = 1;

    public string Title
    {
        get
        {
            if (titleFont != null)
            {
                return titleFont.text;
            }
            return string.Empty;
        }
        set
        {
            if (titleFont != null)
            {
                titleFont.text = value;
            }
            // Renames the GameObject after the title; an empty title leaves the name unchanged.
            if (!string.IsNullOrEmpty(value))
            {
                gameObject.name = value;
            }
        }
    }

    public int StarCount
    {
        set
        {
            // Either setter rebuilds the whole text from its own new value and the other's stored
            // value, so setting 12 and 60 in either order yields "12/60".
            starCountFont.text = value.ToString() + "/" + starMax.ToString();
            starCount = value;
        }
        get
        {
            return starCount;
        }
    }

    public int StarMax
    {
        set
        {
            starCountFont.text = starCount.ToString() + "/" + value.ToString();
            starMax = value;
        }
        get
        {
            return starMax;
        }
    }

    public float Opacity
    {
        get
        {
            return opacity;
        }
        set
        {
            // Clamped to 0–1 before being applied.
            opacity = Mathf.Clamp01(value);
            ApplyOpacity();
        }
    }

    void Awake()
    {
        if (titleFont != null)
        {
            defaultTitleColors = new Color[2] { titleFont.botColor, titleFont.topColor };
        }
        defaultCountColors = new Color[2] { starCountFont.botColor, starCountFont.topColor };
    }

    public void ResetColor()
    {
        if (titleFont != null)
        {
            titleFont.botColor = defaultTitleColors[0];
            titleFont.topColor = defaultTitleColors[1];
        }
        starCountFont.botColor = defaultCountColors[0];
        starCountFont.topColor = defaultCountColors[1];
    }

    void ApplyOpacity()
    {
        if(titleFont != null)
        {
            titleFont.botColor = SetOpacityPercentage(defaultTitleColors[0], Opacity);
            titleFont.topColor = SetOpacityPercentage(defaultTitleColors[1], Opacity);
        }

        starCountFont.botColor = SetOpacityPercentage(defaultCountColors[0], Opacity);
        starCountFont.topColor = SetOpacityPercentage(defaultCountColors[1], Opacity);
    }

    Color SetOpacityPercentage(Color col, float opacity)
    {
        // Scales rather than replaces alpha: a default alpha of 0.8 at opacity 0.5 becomes 0.4.
        // Color is a struct, so the stored defaults are untouched.
        col.a = opacity * col.a;
        return col;
    }

}
