/*
 * A sign that takes one Sign comfort point when the player reaches the end line while still in the
 * zone, then resets through the base.
 */
using ParkingGame.Gameplay;
using ParkingGame.Scoring;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    public class NoEntrySign : Sign
    {
        public override void OnEndLineEnter()
        {
            if (state == SignState.PlayerInZone)
            {
                ComfortPoints.Instance.DecreasePoints(ComfortPoints.ComfortPointsType.Sign, 1);
            }

            base.OnEndLineEnter();
        }
    }
}
