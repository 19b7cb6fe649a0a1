// Stand-in for the more-games SDK's AMMoreGamesProvider: its more-games screen is never showing.
public static class AMMoreGamesProvider
{
    public static bool IsShowed
    {
        get { return false; }
    }
}
