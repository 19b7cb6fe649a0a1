/*
 * Serializable snapshot of the airplane's rotation, position and on-land state.
 */
using UnityEngine;

[System.Serializable]
public class AirplaneData
{
    public Quaternion airplaneRot;
    public Vector3 airplanePos = Vector3.zero;

    public bool wasOnLand = true;
}
