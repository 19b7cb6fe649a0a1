/// <summary>
/// Holds one credit heading and the names listed beneath it.
/// </summary>
public class CreditData
{
    public string title;
    public string[] people;
    public CreditData(string title, string[] people)
    {
        this.title = title;
        this.people = people;
    }
}
