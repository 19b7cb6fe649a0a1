/*
 * A stop sign. Reaching the end line still in PlayerInZone costs one Sign comfort point. An
 * absolute vehicle velocity below 0.01 inside the zone earns one point and sets
 * PlayerStoppedInZone, which blocks both the repeat award and the end-line penalty until the state
 * is reset.
 */
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    public class SignStop : Sign
    {
        public override void OnEndLineEnter()
        {
            if (state == SignState.PlayerInZone)
            {
                ComfortPoints.Instance.DecreasePoints(ComfortPoints.ComfortPointsType.Sign, 1);
            }

            base.OnEndLineEnter();
        }

        void Update()
        {
            if (state == SignState.PlayerInZone)
            {
                if (GameManager.Instance.Vehicle != null && Mathf.Abs(GameManager.Instance.Vehicle.Velocity) < 0.01f)
                {
                    ComfortPoints.Instance.IncreasePoints(ComfortPoints.ComfortPointsType.Sign, 1);
                    state = SignState.PlayerStoppedInZone;
                }
            }
        }
    }
}
