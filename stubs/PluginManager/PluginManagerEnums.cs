// Stand-in for the platform plugin's SDK enums (PluginManager), plus the answer a test may ask of the
// stand-in's video ads.

/// <summary>Game state reported to the plugin.</summary>
public enum PMGameState
{
    MENU,
    GAMEPLAY,
    STORE,
}

/// <summary>Plugin functions that can be switched on or off remotely.</summary>
public enum PMFunctionality
{
    Leaderboards,
    OfferWall,
    FacebookBribe,
    TwitterBribe,
}

/// <summary>How the stand-in ends a shown video ad (tests set PluginManager.VideoAdAnswer).</summary>
public enum VideoAdResult
{
    Watched,
    Canceled,
    Failed,
}
