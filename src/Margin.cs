/*
 * Serializable group of top, bottom, left and right margin values.
 */
using System;

[Serializable]
public class Margin
{
	public float marginTop;
	public float marginBottom;
	public float marginLeft;
	public float marginRight;
}
