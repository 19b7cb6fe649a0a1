/// <summary>
/// The names are the keys of the values kept through RemotePrefsAgent.
/// </summary>
public enum PrefNames
{
    Music,
    Sound,
    AllLevelUnlockedThisVersion
}
