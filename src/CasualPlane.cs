using UnityEngine;

/// <summary>
/// The casual plane as a vehicle: a contact is a crash only when FlyScript's landing rule finds one
/// (the rule also explodes the plane), and a continue after it shows the plane again.
/// </summary>
public class CasualPlane : Vehicle
{
    void Start()
    {
        CrashHandling.Instance.ShouldGameEnd += HandleShouldGameEnd;
    }

    void OnDestroy()
    {
        if (CrashHandling.Instance != null)
        {
            CrashHandling.Instance.ShouldGameEnd -= HandleShouldGameEnd;
        }
    }

    /// <summary>
    /// Takes the place of Vehicle's layer filter, which drops the runway: touching it down above the
    /// landing speed is a crash, raised once.
    /// </summary>
    public override void OnCollisionEnter(Collision collision)
    {
        if (FlyScript.CanAirPlaneCrash(collision))
        {
            OnVehicleCollision(collision);
        }
    }

    private void HandleShouldGameEnd(CrashHandling.CrashHandlingResult result)
    {
        if (result == CrashHandling.CrashHandlingResult.ContinueGame)
        {
            gameObject.SetActive(true);
        }
    }
}
