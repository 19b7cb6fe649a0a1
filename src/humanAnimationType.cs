/// <summary>
/// Levels store the value as an int ("animationType").
/// </summary>
public enum humanAnimationType
{
    none,
    cheering,
    waving,
    phone,
    sitting,
    talking,
    selling,
    dodge,
    walk,
    run
}
