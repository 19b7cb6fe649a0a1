/*
 * Tracks whether a trailer sits in a trailer placement zone and how it is facing there. It passes
 * its other trigger and collision events on to the game manager's vehicle. Entering the first
 * overlapping placement trigger records that zone, starts a once-per-second angle recheck and
 * raises EndGameTriggerEntered with the trailer's index. Leaving the last one stops the recheck
 * and raises EndGameTriggerExited.
 */
using ParkingGame.Gameplay;
using System;
using System.Collections;
using UnityEngine;

public class Trailer : MonoBehaviour
{
    readonly string placementTag = "TrailerPlacement";
    readonly string carPlacementTag = "TruckPlacement";

    /// <summary>
    /// Counts the placement triggers the trailer overlaps, so zones made of several colliders raise
    /// enter only on the first and exit only on the last.
    /// </summary>
    private int collidersInEndZone;

    private Transform carParkingZoneTransform;

    private int ignoreCollisionLayer;

    /// <summary>
    /// Sent with both end-game events so listeners can tell which trailer fired them.
    /// </summary>
    public int index;
    /// <summary>
    /// True when the trailer faces less than 100 degrees away from the zone's forward, so 0 or 90
    /// degrees pass and 180 fails.
    /// </summary>
    public bool CorrectApproachAngle { get; private set; }

    private Rigidbody rigidbodyThis;
    public Rigidbody Rigidbody
    {
        get
        {
            if (rigidbodyThis == null)
            {
                rigidbodyThis = GetComponent<Rigidbody>();
            }

            return rigidbodyThis;
        }
    }

    private void Awake()
    {
        ignoreCollisionLayer = LayerMask.NameToLayer("IgnoreVehicleCollisions");
    }

    private void CheckIfInParkingZone()
    {
        // The coroutine is stopped and started by name so re-entering always restarts it and never
        // leaves two copies running.
        StopCoroutine("CheckAgain");
        StartCoroutine("CheckAgain");
    }

    private IEnumerator CheckAgain()
    {
        // The first recheck comes one second after entry, and then one each second while any
        // placement trigger is still overlapped.
        yield return new WaitForSeconds(1.0f);

        while (collidersInEndZone > 0)
        {
            CorrectApproachAngle = Vector3.Angle(transform.forward, carParkingZoneTransform.forward) < 100.0f;
            yield return new WaitForSeconds(1.0f);
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == placementTag)
        {
            collidersInEndZone++;

            // Only the first overlapping trigger sets the reference zone and starts the checks.
            if (collidersInEndZone == 1)
            {
                carParkingZoneTransform = collider.transform;
                CheckIfInParkingZone();
                CorrectApproachAngle = Vector3.Angle(transform.forward, collider.transform.forward) < 100.0f;

                OnEndGameTriggerEntered(collider.transform);
            }
        }
        else if
            (collider.tag != carPlacementTag)
        {
            // Trigger tags other than the two placement tags are passed to the vehicle, so
            // checkpoints reached by the trailer count for the vehicle.
            if (ParkingGame.Gameplay.GameManager.Instance.Vehicle != null)
            {
                ParkingGame.Gameplay.GameManager.Instance.Vehicle.OnTriggerEnter(collider);
            }
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.tag == placementTag)
        {
            collidersInEndZone--;

            if (collidersInEndZone == 0)
            {
                StopCoroutine("CheckAgain");

                OnEndGameTriggerExited(collider.transform);
            }
        }
        else if (collider.tag != carPlacementTag)
        {
            ParkingGame.Gameplay.GameManager.Instance.Vehicle.OnTriggerExit(collider);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Collisions with objects on the ignore layer are dropped; all others are reported through
        // the vehicle's collision handling.
        if (collision.gameObject.layer != ignoreCollisionLayer)
        {
            ParkingGame.Gameplay.GameManager.Instance.Vehicle.OnCollisionEnter(collision);
        }
    }

    public event Action<Transform, int> EndGameTriggerEntered;
    private void OnEndGameTriggerEntered(Transform trigger)
    {
        if (EndGameTriggerEntered != null)
        {
            EndGameTriggerEntered(trigger, index);
        }
    }

    public event Action<Transform, int> EndGameTriggerExited;
    private void OnEndGameTriggerExited(Transform trigger)
    {
        if (EndGameTriggerExited != null)
            EndGameTriggerExited(trigger, index);
    }
}
