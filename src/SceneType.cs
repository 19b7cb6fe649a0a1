/// <summary>
/// The two kinds of scene: Menu (0) and Game (1).
/// </summary>
public enum SceneType
{
    Menu,
    Game
}
