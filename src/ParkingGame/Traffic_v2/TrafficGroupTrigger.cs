/*
 * A level element that calls TrafficManager's GroupTriggered with its group id the first time a
 * collider on the Vehicle layer enters it. wasVisited blocks repeats until ResetObjectState clears
 * it. The id is saved to and loaded from the element parameters under the trafficGroupId key.
 */
using System.Collections.Generic;
using ParkingGame.Levels;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    public class TrafficGroupTrigger : LevelElement
    {
        /// <summary>
        /// -777 stays when the loaded parameters have no trafficGroupId entry.
        /// </summary>
        public int trafficGroupID = -777;

        public bool wasVisited = false;

        private int vehicleLayer;

        void Start()
        {
            vehicleLayer = LayerMask.NameToLayer("Vehicle");
        }

        protected override void ElementParametersLoaded()
        {
            object val;

            if (elementParameters.TryGetValue("trafficGroupId", out val))
            {
                // An unboxing cast, which throws if the stored value is not a boxed int.
                trafficGroupID = (int) val;
            }
        }

        protected override void ElementParametersSaving()
        {
            if (elementParameters == null)
            {
                elementParameters = new Dictionary<object, object>();
            }

            elementParameters["trafficGroupId"] = trafficGroupID;
        }

        public override void ResetObjectState()
        {
            wasVisited = false;
        }

        void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.layer == vehicleLayer && !wasVisited)
            {
                if (TrafficManager.Instance != null && TrafficManager.Instance.GroupTriggered != null)
                {
                    TrafficManager.Instance.GroupTriggered(trafficGroupID);
                }

                // Set even when no manager or callback exists, so that entry still counts as the
                // visit.
                wasVisited = true;
            }
        }
    }
}
