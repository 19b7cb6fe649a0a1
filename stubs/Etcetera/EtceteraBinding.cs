// Stand-in for the Etcetera plugin's EtceteraBinding (native activity spinner): shows nothing and keeps
// whether the spinner would be on screen, for the host and tests.
public static class EtceteraBinding
{
    public static bool IsActivityViewShowing { get; private set; }

    public static void showActivityView()
    {
        IsActivityViewShowing = true;
    }

    public static void hideActivityView()
    {
        IsActivityViewShowing = false;
    }
}
