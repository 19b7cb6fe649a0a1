// Stand-in for the consent (GDPR) SDK's ConsentManager: the device is not in the EU region.
public class ConsentManager
{
    private static readonly ConsentManager instance = new ConsentManager();

    public static ConsentManager Instance
    {
        get { return instance; }
    }

    public bool IsUE()
    {
        return false;
    }
}
