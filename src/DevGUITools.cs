using BuildVersionInfo;

/// <summary>
/// The kept object of the developer tools; Init at start-up creates it.
/// </summary>
public class DevGUITools : MonoBehaviourSingleton<DevGUITools>
{
}
