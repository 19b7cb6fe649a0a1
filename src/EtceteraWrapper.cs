using UnityEngine;


/// <summary>
/// Shows and hides the native activity spinner of the Etcetera plugin.
/// </summary>
public static class EtceteraWrapper
{
    public static void ShowActivityView() { EtceteraBinding.showActivityView(); }

    public static void HideActivityView() { EtceteraBinding.hideActivityView(); }
}
