/// <summary>
/// Two kinds of radar object: ENEMY (0) and TARGET (1).
/// </summary>
public enum Radar3DObjectType
{
    ENEMY,
    TARGET
}
