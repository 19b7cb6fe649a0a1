/// <summary>
/// Layers of DimmManager: Everything dims the screen over all GUI and blocks its touches,
/// TotalBlack fades it to black.
/// </summary>
public enum DimmLayer
{
    Everything,
    TotalBlack
}
