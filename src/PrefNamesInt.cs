/// <summary>
/// The names are the keys of the ints kept through RemotePrefsAgent.
/// </summary>
public enum PrefNamesInt
{
    CrashCountSinceAd,
    CrashCountSinceAdPopup,
    CrashCountSincePopup,
    OutOfTimeCountSinceAd,
    OutOfTimeCountSincePopup,
    UseAdPopupInterval,
    StarCount,
    WasCloudInfoDisplayed,
    RunsCount,
    WasMenuSkipped,
    WasCrossPromoDisplayed,
    WasAppRated,
    WasRatePopupDisplayed,
    FirstModeSelectLogged
}
