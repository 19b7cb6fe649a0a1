// Stand-in for the UnityCar asset's Axle: the wheels of one axle and its settings.
using System;

[Serializable]
public class Axle
{
    public Wheel leftWheel;
    public Wheel rightWheel;
    public bool powered;
    public float maxSteeringAngle;
    public float brakeFrictionTorque = 1500f;
    public float handbrakeFrictionTorque;
    public float forwardGripFactor = 1f;
    public float sidewaysGripFactor = 1f;
    public float suspensionRate = 20000f;
    public float bumpRate = 4000f;
    public float reboundRate = 4000f;
}
