namespace ParkingGame.Traffic_v2
{
    /// <summary>
    /// Certain points get a car as soon as traffic spawns, Optional points only while they lie in
    /// the ring around the player; Spawn points are marked apart in the editor.
    /// </summary>
    public enum SpawnType
    {
        Certain,
        Optional,
        Spawn
    }
}
