/*
 * Drives a test car each frame. The first two wheels get motor torque while speed is under velo,
 * and startbreak brakes all four wheels. distance sums the movement since braking began and resets
 * to zero once braking stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarTest : MonoBehaviour
{
    public List<WheelCollider> wheelColliders;
    public Rigidbody body;
    public bool startbreak;
    public float distance;
    private Vector3 lastPos;
    public float velo = 15;
    public float currentVelo = 15;
    public float motor = 400;
    public float brake = 4000;

    public void Update()
    {
        currentVelo = body.velocity.magnitude;
        wheelColliders[0].motorTorque = wheelColliders[1].motorTorque = currentVelo < velo && !startbreak ? motor : 0;
        wheelColliders[0].brakeTorque = wheelColliders[1].brakeTorque = wheelColliders[2].brakeTorque = wheelColliders[3].brakeTorque = startbreak ? brake : 0;
        if (startbreak)
        {
            distance += Vector3.Distance(lastPos, transform.position);
        }
        else
        {
            distance = 0;
        }
        // Updated every frame so the first braking frame only adds that frame's movement.
        lastPos = transform.position;
    }
}
