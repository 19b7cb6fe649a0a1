/*
 * Moves a simple car each physics step using the throttle, brake and steer values from the sibling
 * CubeCarController.
 */
using UnityEngine;

public class CubeCar : MonoBehaviour
{
    CubeCarController controller;
    public float maxForwardForce = 100;
    public float maxSteerForce = 3;

    private void Start()
    {
        controller = GetComponent<CubeCarController>();
    }

    void FixedUpdate()
    {
        if (controller != null)
        {
            // With the default force of 100, throttle 1 and breaks 0.5 push forward with 50; more
            // brake than throttle pushes backward.
            GetComponent<Rigidbody>().AddForce(transform.forward * maxForwardForce * (controller.throttle - controller.breaks));
            // Replaces the whole angular velocity with yaw only, so a steer of 0 stops turning at
            // once.
            GetComponent<Rigidbody>().angularVelocity = new Vector3(0, maxSteerForce * controller.steer, 0);
        }
    }
}
