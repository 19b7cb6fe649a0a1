/*
 * Level element that drives a human Animator through bool parameters, one per animation type.
 * Awake applies the serialized type. Loading parameters replaces the type from the animationType
 * key and applies it again. Saving writes it back as an int and creates the dictionary if there is
 * none. setProperAnimation is the single place that maps a type to its bool.
 */
using System.Collections.Generic;
using ParkingGame.Levels;
using UnityEngine;

public class StaticHumanAnimatorController : LevelElement
{
    public humanAnimationType animationType;

    public Animator humanAnimator;

    protected override void Awake()
    {
        base.Awake();
        // humanAnimator must already be assigned here, since setProperAnimation calls into it
        // during Awake.
        setProperAnimation();
    }

    protected override void ElementParametersLoaded()
    {
        // With no parameters, the serialized animationType stays in effect.
        if (elementParameters != null)
        {
            animationType = (humanAnimationType)elementParameters["animationType"];

            setProperAnimation();
        }
    }

    protected override void ElementParametersSaving()
    {
        if (elementParameters == null)
        {
            // A new dictionary lets an element that never loaded parameters still store its type.
            elementParameters = new Dictionary<object, object>();
        }
        // The type is stored as an int so ElementParametersLoaded can unbox it back to
        // humanAnimationType.
        elementParameters["animationType"] = (int)animationType;
    }

    public void setBool(string parameter, bool value)
    {
        humanAnimator.SetBool(parameter, value);
    }
    public void setInt(string parameter, int value)
    {
        humanAnimator.SetInteger(parameter, value);
    }
    /// <summary>
    /// The int value widens implicitly to the float the Animator takes.
    /// </summary>
    public void setFloat(string parameter, int value)
    {
        humanAnimator.SetFloat(parameter, value);
    }
    public void setProperAnimation()
    {
        // Clears every animation bool, then sets the chosen one true. A type without a case sets none true.
        foreach (string name in new[] { "default", "cheering", "waving", "phone", "sitting", "talking", "selling", "dodge", "walk", "run" })
            setBool(name, false);
        switch (animationType)
        {
            // The none type maps to the default bool rather than to a bool of its own name.
            case humanAnimationType.none:
                setBool("default", true);
                break;
            case humanAnimationType.cheering:
                setBool("cheering", true);
                break;
            case humanAnimationType.waving:
                setBool("waving", true);
                break;
            case humanAnimationType.phone:
                setBool("phone", true);
                break;
            case humanAnimationType.sitting:
                setBool("sitting", true);
                break;
            case humanAnimationType.talking:
                setBool("talking", true);
                break;
            case humanAnimationType.selling:
                setBool("selling", true);
                break;
            case humanAnimationType.dodge:
                setBool("dodge", true);
                break;
            case humanAnimationType.walk:
                setBool("walk", true);
                break;
            case humanAnimationType.run:
                setBool("run", true);
                break;
        }
    }
}
