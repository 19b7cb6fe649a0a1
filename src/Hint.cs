/// <summary>
/// A loading-screen hint and its index in the hint set it came from.
/// </summary>
public class Hint
{
    public int index;
    public string text;

    public Hint(int index, string text)
    {
        this.index = index;
        this.text = text;
    }

    /// <summary>
    /// Given when no hint could be read; its index is 0 so that a saved index stays valid.
    /// </summary>
    public static readonly Hint ErrorHint = new Hint(0, string.Empty);
}
