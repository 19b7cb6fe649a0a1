/*
 * Base state machine for road signs, driven by line triggers. Entering the start line sets
 * PlayerInZone only when the vehicle heads along the sign. Leaving the start line or reaching the
 * end line returns the state to PlayerOutsideZone.
 */
using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    public class Sign : MonoBehaviour {

        public enum SignState
        {
            PlayerOutsideZone,
            PlayerInZone,
            PlayerStoppedInZone
        }

        public SignState state;

        public virtual void OnEndLineEnter()
        {
            state = SignState.PlayerOutsideZone;
        }

        public virtual void OnStartLineEnter()
        {
            // A dot above 0.7 means the two unit forward vectors are within roughly 46 degrees.
            if (Vector3.Dot(GameManager.Instance.Vehicle.transform.forward, transform.forward) > 0.7f)
            {
                state = SignState.PlayerInZone;
            }
        }

        public virtual void OnStartLineExit()
        {
            state = SignState.PlayerOutsideZone;
        }
    }
}
