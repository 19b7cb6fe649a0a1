/*
 * Obstacle that plays one fixed pose chosen by mode. Start passes the mode's integer to the
 * Animator's Mode parameter, a reset returns the Animator to the None state, and the level save
 * and load hooks store mode as an int under the Mode key.
 */
using ParkingGame.Levels;
using UnityEngine;

public class StaticCharacter : Obstacle
{
    public enum CharacterMode
    {
        /// <summary>
        /// None is -1, so the poses count from 0: Standing is 0 and Spectator is 7, which matches
        /// the integer sent to the Animator.
        /// </summary>
        None = -1,
        Standing,
        Talking,
        Sitting,
        Selling,
        SellingAllowSitting,
        Dancing,
        Phoning,
        Spectator
    }

    public CharacterMode mode = CharacterMode.None;

    private Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();
        if(animator != null)
        {
            animator.SetInteger("Mode", (int)mode);
        }
    }

    public override void ResetObjectState()
    {
        base.ResetObjectState();
        if(animator != null)
        {
            animator.Play("None");
        }
    }

    protected override void ElementParametersLoaded()
    {
        base.ElementParametersLoaded();
        // The animator reads mode only in Start, so a load after Start changes the field but not
        // the pose being played.
        mode = (CharacterMode)elementParameters["Mode"];
    }

    protected override void ElementParametersSaving()
    {
        base.ElementParametersSaving();
        elementParameters["Mode"] = (int)mode;
    }
}
