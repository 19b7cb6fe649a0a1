/*
 * Word-wraps sprite-font text to MaxWidth. It measures each character's rect from the committed,
 * unwrapped font, joins the lines with newlines and records the row count. SetFontScale then
 * shrinks the starting scale in proportion when the row count exceeds maxRows. Start must run
 * first, because it fills SpriteFont, turns on multiline and captures initialScale.
 */
using System.Collections.Generic;
using UnityEngine;

public class exSpriteFontLayout : MonoBehaviour
{
	public exSpriteFont SpriteFont;

	public float MaxWidth = 400.0f;
	public float MaxHeight = 150.0f;

    public float initialScale;

    public int maxRows;

	private int rows = 0;
	public int Rows{
		get{ return rows; }
	}

	void Start(){
		if (SpriteFont == null)
			SpriteFont = GetComponent<exSpriteFont>();

		if (!SpriteFont.useMultiline)
			SpriteFont.useMultiline = true;

        initialScale = SpriteFont.scale.x;
	}

	public string text
	{
		get
		{
			return SpriteFont.text;
		}

		set
		{
			SetText(value);
		}
	}

	public void SetText(string aText)
	{
		SetText(aText, false);
	}

	/// <summary>
	/// The raw text is committed first so that GetCharRect indices match the characters of aText.
	/// Splitting only on spaces means an empty string still yields one empty line, so rows is 1.
	/// </summary>
	public void SetText(string aText, bool changeScale)
	{
		SpriteFont.text = aText;
		SpriteFont.Commit();
		
		float curWidth = 0.0f;
		int charNumber = 0;

		string curLine = string.Empty;
		string[] words = aText.Split(new char[]{' '});
		List<string> lines = new List<string>();
		for (int wordIndex = 0; wordIndex < words.Length; wordIndex++)
		{
			string word = words[wordIndex];
			float wordWidth = 0.0f;

		    if (wordIndex < words.Length - 1)
		        word += " ";

			// charNumber keeps counting across words, including the space appended to every word
			// but the last, so each word is measured from its own characters.
			for (int i = 0; i < word.Length; ++i)
			{
				wordWidth += SpriteFont.GetCharRect(charNumber).width; 
				charNumber++;
			}

			// An overflowing word always moves to the next line whole. A word wider than MaxWidth
			// stays unbroken on its own line.
			if(curWidth + wordWidth > MaxWidth) // Новая строка
			{
				lines.Add(curLine);

				curLine = string.Empty;
				curWidth = 0.0f;
			}

			curLine += word;
			curWidth += wordWidth;

			if (wordIndex == words.Length - 1) // Last line
				lines.Add(curLine);
		}

		rows = lines.Count;

		string newText = string.Empty;
		for (int i = 0; i < lines.Count; i++)
		{
			string lineSuffix = i != lines.Count - 1 ? lines[i] + "\n" : lines[i];
			newText += lineSuffix;
		}

		SpriteFont.text = newText;
		SpriteFont.Commit();


	}

    /// <summary>
    /// Returns the scale without applying it. For example, with initialScale 1, maxRows 2 and rows
    /// 3, the result is 2/3, about 0.667.
    /// </summary>
    public Vector2 SetFontScale()
    {

        if (rows > maxRows)
        {
            float newScale = initialScale * maxRows / rows;

            return new Vector2(newScale, newScale);
        }

        return new Vector2(initialScale, initialScale);
        
    }

}
