/// <summary>
/// Which control surface a ControlSurface model turns, and so which stick axis drives it.
/// </summary>
public enum ModelPivotType
{
    PivotLAileron,
    PivotRAileron,
    PivotRudder,
    PivotStabilator
}
