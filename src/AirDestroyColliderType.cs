/// <summary>
/// Part of the plane an AirPlaneDestroyCollider marks. Only Back may touch the road without a
/// crash.
/// </summary>
public enum AirDestroyColliderType
{
    Back
}
