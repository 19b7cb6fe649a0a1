/*
 * Passes qualifying entries into and exits from the start line to the parent sign's handlers.
 */
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    public class SignStartLineTrigger : SignTrigger
    {
        protected override void OnEnter()
        {
            _sign.OnStartLineEnter();
        }

        protected override void OnExit()
        {
            _sign.OnStartLineExit();
        }
    }
}
