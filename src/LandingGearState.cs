/// <summary>
/// isShow activates the landing gear objects, and isHide deactivates them.
/// </summary>
public enum LandingGearState
{
    isHide,
    isShow
}
