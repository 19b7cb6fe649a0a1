/*
 * Keeps the state of the player's vehicle: speed, direction of travel, and whether it is entering
 * parking and checkpoint triggers at a usable angle. It receives its own trigger events and also
 * those a Trailer forwards, which is why its handlers are public. Enter and exit are counted
 * separately for truck placement and checkpoint triggers, so listeners hear only the first entry
 * and the last exit. While inside, a coroutine rechecks the approach angle every second.
 * Collisions and zone changes reach listeners through events, and StopEngine and StartEngine
 * freeze or release the vehicle together with the game manager's trailers.
 */
using ParkingGame.Gameplay;
using System;
using System.Collections;
using UnityEngine;

public class Vehicle : MonoBehaviour
{
    public UnityVehicleType vehicleType;
    public SpeedLimit km_h = new SpeedLimit();

    readonly string placementTag = "TruckPlacement";

    private CarProximitySensor[] sensors;

    protected bool canDrive = true;

    /// <summary>
    /// Number of overlapping truck placement triggers; end-game events fire only when it goes from
    /// 0 to 1 and from 1 to 0.
    /// </summary>
    private int collidersInEndZone;

    /// <summary>
    /// Same counting for triggers tagged Checkpoint.
    /// </summary>
    private int collidersInCheckpoint;

    private int ignoreCollisionLayer;

    private bool manualReverse;

    private float steeringSensitivity;

    public virtual bool CanDrive
    {
        get
        {
            return canDrive;
        }

        set
        {
            canDrive = value;
        }
    }

    public virtual bool ManualReverse
    {
        get
        {
            return manualReverse;
        }

        set
        {
            manualReverse = value;
        }
    }

    public CarProximitySensor[] Sensors
    {
        get
        {
            if (sensors == null)
            {
                // Includes inactive children, so sensors that are switched off are found too; the
                // array is built on first use.
                sensors = GetComponentsInChildren<CarProximitySensor>(true);
            }

            return sensors;
        }
    }

    public virtual float SteeringSensitivity
    {
        get
        {
            return steeringSensitivity;
        }

        set
        {
            steeringSensitivity = value;
        }
    }

    public float DrivingDirection { get; private set; }
    public bool CorrectApproachAngle { get; private set; }
    public float Velocity { get; set; }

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

    private Transform carParkingZoneTransform;

    private void Awake()
    {
        ignoreCollisionLayer = LayerMask.NameToLayer("IgnoreVehicleCollisions");
    }

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        Velocity = Rigidbody.velocity.magnitude;
        // Speed along the car's forward axis: positive when moving forward and negative in
        // reverse, e.g. backing straight up at 5 m/s gives -5.
        DrivingDirection = Vector3.Dot(transform.forward, Rigidbody.velocity);
    }

    private void CheckIfInParkingZone()
    {
        // Restarting by name keeps a single angle-check loop running per zone.
        StopCoroutine("CheckAgain");
        StartCoroutine("CheckAgain");
    }

    private void CheckIfInCheckpoint()
    {
        StopCoroutine("CheckpointAgain");
        StartCoroutine("CheckpointAgain");
    }

    /// <summary>
    /// Reads the same zone transform as CheckAgain, which was set by whichever zone was entered
    /// most recently.
    /// </summary>
    private IEnumerator CheckpointAgain()
    {
        yield return new WaitForSeconds(1.0f);

        while (collidersInCheckpoint > 0)
        {
            CorrectApproachAngle = Vector3.Angle(transform.forward, carParkingZoneTransform.forward) < 100.0f;
            yield return new WaitForSeconds(1.0f);
        }
    }

    private IEnumerator CheckAgain()
    {
        yield return new WaitForSeconds(1.0f);

        while (collidersInEndZone > 0)
        {
            CorrectApproachAngle = Vector3.Angle(transform.forward, carParkingZoneTransform.forward) < 100.0f;
            yield return new WaitForSeconds(1.0f);
        }
    }

    #region Car triggers

    /// <summary>
    /// Called by Unity for the car's own colliders and by Trailer for triggers the trailer reaches.
    /// </summary>
    public void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == placementTag)
        {
            collidersInEndZone++;

            if (collidersInEndZone == 1)
            {
                carParkingZoneTransform = collider.transform;
                CheckIfInParkingZone();
                // Less than 100 degrees between the car's forward and the zone's forward counts as
                // correct, so 90 degrees passes and 180 fails.
                CorrectApproachAngle = Vector3.Angle(transform.forward, collider.transform.forward) < 100.0f;

                OnEndGameTriggerEntered(collider.transform);
            }
        }
        else if (collider.tag == "Checkpoint")
        {
            collidersInCheckpoint++;

            if (collidersInCheckpoint == 1)
            {
                carParkingZoneTransform = collider.transform;
                CheckIfInCheckpoint();
                CorrectApproachAngle = Vector3.Angle(transform.forward, collider.transform.forward) < 100.0f;

                OnCheckpointTriggerEntered(collider.transform);
            }
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (collider.tag == placementTag)
        {
            collidersInEndZone--;

            if (collidersInEndZone == 0)
            {
                // Leaving the zone clears the angle flag at once, so a result from a zone the car
                // has left is not kept.
                CorrectApproachAngle = false;
                StopCoroutine("CheckAgain");

                OnEndGameTriggerExited(collider.transform);
            }
        }
        else if (collider.tag == "Checkpoint")
        {
            collidersInCheckpoint--;

            if (collidersInCheckpoint == 0)
            {
                CorrectApproachAngle = false;
                StopCoroutine("CheckpointAgain");

                // Leaving the last checkpoint also raises EndGameTriggerExited, since the class
                // has no separate checkpoint exit event.
                OnEndGameTriggerExited(collider.transform);
            }
        }
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        HandleObstacleCollision(collision);
    }

    #endregion

    /// <summary>
    /// Making the bodies kinematic freezes the car and every trailer in place, with no physics
    /// forces acting on them.
    /// </summary>
    public virtual void StopEngine()
    {
        Rigidbody.isKinematic = true;

        if (GameManager.Instance.Trailers != null)
        {
            for (int i = 0; i < GameManager.Instance.Trailers.Length; i++)
            {
                GameManager.Instance.Trailers[i].Rigidbody.isKinematic = true;
            }
        }
    }

    public virtual void StartEngine()
    {
        // Returns the car and all trailers to physics simulation; this relies on the game
        // manager's Trailers array for the trailer list.
        Rigidbody.isKinematic = false;

        if (GameManager.Instance.Trailers != null)
        {
            for (int i = 0; i < GameManager.Instance.Trailers.Length; i++)
            {
                GameManager.Instance.Trailers[i].Rigidbody.isKinematic = false;
            }
        }
    }

    #region Collisions

    private void HandleObstacleCollision(Collision collision)
    {
        // Objects on the ignore layer never raise VehicleCollision.
        if (collision.gameObject.layer != ignoreCollisionLayer)
        {
            OnVehicleCollision(collision);
        }
    }

    #endregion

    #region CheckpointTriggerEvent

    public event Action<Transform> CheckpointTriggerEntered;
    public void OnCheckpointTriggerEntered(Transform trigger)
    {
        if (CheckpointTriggerEntered != null)
        {
            CheckpointTriggerEntered(trigger);
        }
    }

    #endregion

    #region EndGameTriggerEvent

    public event Action<Transform> EndGameTriggerEntered;
    public void OnEndGameTriggerEntered(Transform trigger)
    {
        if (EndGameTriggerEntered != null)
        {
            EndGameTriggerEntered(trigger);
        }
    }

    public event Action<Transform> EndGameTriggerExited;
    public void OnEndGameTriggerExited(Transform trigger)
    {
        if (EndGameTriggerExited != null)
            EndGameTriggerExited(trigger);
    }

    #endregion

    #region Collisions

    public event Action<Collision> VehicleCollision;
    /// <summary>
    /// Virtual so derived vehicles can change how collisions are reported; the event is raised only
    /// when it has subscribers.
    /// </summary>
    public virtual void OnVehicleCollision(Collision collision)
    {
        if (VehicleCollision != null)
        {
            VehicleCollision(collision);
        }
    }

    #endregion
}
