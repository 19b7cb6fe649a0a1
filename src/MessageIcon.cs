/// <summary>
/// Icon shown beside a message; the value indexes MessageLabel.icons, and None has no entry.
/// </summary>
public enum MessageIcon {
    None = -1,
    Warning
}
