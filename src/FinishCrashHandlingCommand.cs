/*
 * On button press during crash handling, either continues or ends the game, depending on the
 * result set on this component.
 */
using UnityEngine;

public class FinishCrashHandlingCommand : ButtonCommand
{
    public enum CrashHandlingResult
    {
        Continue,
        EndGame,
    }

    /// <summary>
    /// Chosen per button; decides which crash-handler call a press makes.
    /// </summary>
    public CrashHandlingResult result;

    protected override void HandlePressed(Button button)
    {
        base.HandlePressed(button);

        // Presses do nothing when there is no crash handler or no crash is being handled.
        if (CrashHandling.Instance != null && CrashHandling.Instance.IsHandlingCrash)
        {
            switch (result)
            {
                case CrashHandlingResult.Continue:
                    CrashHandling.Instance.ContinueGame();
                    break;
                case CrashHandlingResult.EndGame:
                    CrashHandling.Instance.EndGame();
                    break;
                default:
                    break;
            }
        }
    }
}
