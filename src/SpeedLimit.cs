using System;

/// <summary>
/// A vehicle's top speed, in km/h.
/// </summary>
[Serializable]
public class SpeedLimit
{
    public float MaxLimit_KMH;
}
