/*
 * Activates only the entry of states at the current State index and deactivates all others, then
 * raises the base state-change event; State must be a valid index into states.
 */
using UnityEngine;

public class EnablingStateControll : StateControll
{
    public GameObject[] states;

    protected override void OnStateChange()
    {
        HideStates();
        states[State].SetActive(true);
        base.OnStateChange();
    }

    void HideStates()
    {
        foreach (GameObject state in states)
        {
            state.SetActive(false);
        }
    }
}
