using ParkingGame.Scoring;

namespace ParkingGame.Levels
{
    /// <summary>
    /// A button of a level list, showing one level's name, state and best result.
    /// </summary>
    public interface ILevelButton
    {
        LevelState State { get; set; }
        string LevelName { get; set; }
        int Score { get; set; }
        int StarCount { get; set; }
    }
}
