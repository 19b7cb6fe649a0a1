using UnityEngine;


/// <summary>
/// Both methods are empty and do nothing when called.
/// </summary>
public static class EtceteraWrapper
{
    public static void ShowActivityView() { }

    public static void HideActivityView() { }
}
