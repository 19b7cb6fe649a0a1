/// <summary>
/// Kinds of play session: single player, level, async multiplayer, tournament.
/// </summary>
public enum GameplayType
{
    SinglePlayer,
    Level,
    AsyncMultiplayer,
    AsyncMultiplayerTournament
}
