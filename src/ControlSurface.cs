using UnityEngine;

/// <summary>
/// Turns a control surface model around one axis from stick input, shaped by a curve and limited to
/// MaxDeflectionDegrees.
/// </summary>
public class ControlSurface : MonoBehaviour {
    public AnimationCurve InputCurve;

    // Maximum control surface deflection in degree
    public float MaxDeflectionDegrees = 30.0f;

    public bool useFlightManager = true;
    public float sensitivity = 4;

    public ModelPivotType modelPivot;

    // Holds the current control surface deflection
    float CurrentDeflection = 0.0f;

    // Quaternion wich holds initial model rotation
    Quaternion InitialModelRotation = Quaternion.identity;

    // Axis used to apply the deflection rotation
    public Vector3 ModelRotationAxis = Vector3.left;

    float curveValue;
    float input;
    float inputTemp;
    float horizontal;
    float vertical;

    void Start()
    {
        // The axis is normalized once so the deflection angle does not depend on how long the
        // inspector vector is.
        ModelRotationAxis.Normalize();
        // Each frame restarts from this pose, so deflection never adds up over frames.
        InitialModelRotation = transform.localRotation;
    }

    void LateUpdate()
    {
        if (FlightManager.Instance.joystickIsInUse)
        {
            if (useFlightManager)
            {
                horizontal = FlightManager.Instance.axisHorizontal;
                vertical = FlightManager.Instance.axisVertical;
            }
            else
            {
                horizontal = PlayerInput.Instance.CyclicLeftRight;
                vertical = PlayerInput.Instance.CyclicUpDown;
            }

            switch (modelPivot)
            {
                case ModelPivotType.PivotLAileron:
                    // The left aileron gets the inverted roll input so both ailerons move in
                    // opposite directions.
                    inputTemp = horizontal * -1f;
                    break;

                case ModelPivotType.PivotRAileron:
                    inputTemp = horizontal;
                    break;

                case ModelPivotType.PivotRudder:
                    inputTemp = horizontal;
                    break;

                case ModelPivotType.PivotStabilator:
                    inputTemp = vertical;
                    break;
            }
            // Input eases toward the target, so at 30 fps with sensitivity 4 it covers about 13%
            // of the gap each frame.
            input = Mathf.Lerp(input, inputTemp, Time.deltaTime * sensitivity);
        }
        else
        {
            // With no joystick in use the surface eases back to neutral.
            input = Mathf.Lerp(input, 0, Time.deltaTime * sensitivity);
        }
        
        // Evaluate animation curve, apply Mathf.Sign to also get correct sign of left/right movement.
        curveValue = InputCurve.Evaluate(Mathf.Abs(input));
        // The curve is read on the absolute value, so it only needs the 0..1 range; the sign is
        // put back afterwards.
        curveValue *= Mathf.Sign(input);
        CurrentDeflection = curveValue * MaxDeflectionDegrees;
        

        // Setup control surface rotation
       
        // a) Reset initial model rotation
        transform.localRotation = InitialModelRotation;
        //b) Apply deflection to rotation around given axis
        transform.Rotate (ModelRotationAxis, CurrentDeflection);
    }
}
