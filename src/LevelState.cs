/// <summary>
/// Locked must stay 0: a new LevelScoreData is locked.
/// </summary>
public enum LevelState
{
    Locked = 0,
    Unlocked,
    Notstarted
}
