/*
 * A button command that runs the base press handling, then starts a rewind.
 */
using UnityEngine;
using ParkingGame.Gameplay;

public class StartRewindCommand : ButtonCommand
{
    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);
        GameStateRecorder.Instance.StartRewind();
    }
}
