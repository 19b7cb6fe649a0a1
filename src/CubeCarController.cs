/*
 * Copies throttle, brake and steer from PlayerInput every frame into public fields that CubeCar
 * reads during FixedUpdate.
 */
using UnityEngine;

public class CubeCarController : MonoBehaviour
{
    public float throttle;
    public float breaks;
    public float steer;

    // Update is called once per frame
    void Update()
    {
        throttle = PlayerInput.Instance.Throttle;
        breaks = PlayerInput.Instance.Brakes;
        steer = PlayerInput.Instance.Steer;
    }
}
