// Stand-in for the vehicle-physics asset's BikeDrivetrain: a Drivetrain that tells whether the bike touches
// the ground with any wheel.
public class BikeDrivetrain : Drivetrain
{
    public bool OnGround()
    {
        foreach (Wheel wheel in Wheels)
        {
            if (wheel.Collider.isGrounded)
            {
                return true;
            }
        }
        return false;
    }
}
