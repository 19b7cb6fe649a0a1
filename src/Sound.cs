/// <summary>
/// Star1 to Star4 must stay consecutive: EndScreen plays Sound.Star1 + n.
/// </summary>
public enum Sound
{
    EngineStart,
    EngineStop,
    Button,
    Vroom,
    Fail,
    Highscore,
    Lowscore,
    Star1,
    Star2,
    Star3,
    Star4,
    Unlock,
    Bong,
    Proximity,
    MineExplode
}
