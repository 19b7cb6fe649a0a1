/*
 * A Boat vehicle whose steering sensitivity and reverse mode live on the BoatController of the
 * same GameObject, which is fetched lazily and cached.
 */
using UnityEngine;

public class Boat : Vehicle
{
    private BoatController boatController;
    public BoatController BoatController
    {
        get
        {
            // Cached after the first successful GetComponent; while no controller exists, every
            // access searches again.
            if (boatController == null)
            {
                boatController = GetComponent<BoatController>();
            }
            return boatController;
        }
    }

    public override float SteeringSensitivity
    {
        get
        {
            if (this.BoatController)
            {
                return this.BoatController.steerSensivity;
            }
            else
            {
                return base.SteeringSensitivity;
            }
        }

        set
        {
            // The base value is written too, so the getter's fallback still holds it when no
            // controller is present.
            base.SteeringSensitivity = value;
            if (this.BoatController)
            {
                this.BoatController.steerSensivity = value;
            }
        }
    }

    public override bool ManualReverse
    {
        get
        {
            // Maps to the inverse of the controller's autoReverse with no null check, unlike
            // SteeringSensitivity.
            return !this.BoatController.autoReverse;
        }

        set
        {
            this.BoatController.autoReverse = !value;
        }
    }
}
