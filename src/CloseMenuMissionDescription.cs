/*
 * Closes the mission description: tells the story mission description it closed, runs the base
 * close, then unpauses the level.
 */
using UnityEngine;

public class CloseMenuMissionDescription : CloseMenuCommand
{

    protected override void HandlePressed(Button button)
    {
        StoryMissionDecription.Instance.OnMissionDescriptionClosed();

        base.HandlePressed(button);

        ParkingGame.Gameplay.GameManager.Instance.PauseLevel(false);
    }
}
