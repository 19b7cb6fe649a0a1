/*
 * Counts collisions of the attached Vehicle and passes each one on through ObstacleCollision.
 * Start links the component to the Vehicle's VehicleCollision event and registers it with
 * StatisticsManager when an instance exists. Distance notifications go through
 * CheckForNotification. It compares how many whole thresholds a distance covers against a counter
 * passed by reference, so forward and reverse travel can each keep their own counter.
 */
using System;
using UnityEngine;

namespace ParkingGame.Statistics
{
    [RequireComponent(typeof (Vehicle))]
    public class VehicleStatsMeter : MonoBehaviour
    {
        public float startDistance;
        public float startDistanceReverse;
		public float distance;
		public float distanceReverse;
        public float distanceNotificationThreshold;
        public int CollisionCount { get; private set; }

        /// <summary>
        /// Hold the last whole-threshold count reported for each direction, so each threshold is
        /// reported only once.
        /// </summary>
        private int lastSignaledDistanceForwards, lastSignaledDistanceReverse;

		private Vehicle vehicle;
        private bool registerStatistics;
        private void Start()
        {
            CollisionCount = 0;
            vehicle = GetComponent<Vehicle>();
            vehicle.VehicleCollision += HandleVehicleCollision;
            // Cached so that registration only happens when a StatisticsManager instance exists at
            // Start.
            registerStatistics = StatisticsManager.Instance != null;

            if (registerStatistics)
                StatisticsManager.Instance.RegisterCarMeter(this);
        }

        private int InitNotificationsCount(float distanceCurrent, float distanceStart)
        {
            // Adds the start offset before dividing and truncating, for example current 5 plus
            // start 17 with threshold 10 gives 2.
            return (int)((distanceCurrent + distanceStart) / distanceNotificationThreshold);
        }

        private void CheckForNotification(float currentDistance, ref int lastNotificationValue, Action<float> notify)
        {
            // Truncating division, for example 25 with threshold 10 gives 2. If the last value was
            // 1, it becomes 2 and notify gets 25. A jump from 0 to 35 raises only one
            // notification, with the counter set to 3.
            int notificationValueShouldBe = (int) (currentDistance/distanceNotificationThreshold);

            if (notificationValueShouldBe > lastNotificationValue)
            {
                lastNotificationValue = notificationValueShouldBe;
                notify(currentDistance);
            }
        }

	    private void HandleVehicleCollision(Collision collision)
	    {
		    // The count is raised before subscribers are told, so handlers already see the new
		    // CollisionCount.
		    CollisionCount += 1;
		    OnObstacleCollision(collision);
	    }

        public event Action<float> DistanceThresholdReached;
        private void OnDistanceThresholdReached(float distance)
        {
            // The null check lets this run safely when nothing is subscribed.
            if (DistanceThresholdReached != null) DistanceThresholdReached(distance);
        }

        public event Action<float> ReverseDistanceThresholdReached;
        private void OnReverseDistanceThresholdReached(float distance)
        {
            if (ReverseDistanceThresholdReached != null) ReverseDistanceThresholdReached(distance);
        }

	    public event Action<Collision> ObstacleCollision;
	    private void OnObstacleCollision(Collision collision)
	    {
		    if (ObstacleCollision != null) ObstacleCollision(collision);
	    }
    }
}
