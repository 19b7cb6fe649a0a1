/*
 * Lets AnalogBarController write the Value inherited from InputControll.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class AnalogInputHelper : InputControll
{
    public void SetValue(float value)
    {
        Value = value;
    }
}
