/*
 * Counters body roll on each physics step. For the front axle and then the rear axle, it compares
 * how far the left and right suspensions are extended and pushes the grounded wheels in opposite
 * directions by that difference times antiRoll, applied to the Rigidbody cached in Awake.
 */
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    [RequireComponent(typeof(Rigidbody))]
    public class TrafficCarAntiRollBar : MonoBehaviour 
    {
        public WheelCollider frontLeft;
        public WheelCollider frontRight;
        public WheelCollider backLeft;
        public WheelCollider backRight;
        public float antiRoll = 5000.0f;

        private Rigidbody _rigidbody;
        private float _travelL;
        private float _travelR;
        private WheelHit _wheelHit;

        private void Awake()
        {
            _rigidbody = GetComponent<Rigidbody>();
        }

        private void FixedUpdate() 
        {
            UpdateAxis(frontLeft, frontRight);
            UpdateAxis(backLeft, backRight);
        }
		
        private void UpdateAxis(WheelCollider left, WheelCollider rigth)
        {
            // A wheel that is not touching ground counts as fully extended (1).
            _travelL = 1.0f;
            _travelR = 1.0f;

            bool groundedL = left.GetGroundHit(out _wheelHit);

            if (groundedL)
                _travelL = (-left.transform.InverseTransformPoint(_wheelHit.point).y - left.radius) / left.suspensionDistance;

            bool groundedR = rigth.GetGroundHit(out _wheelHit);

            if (groundedR)
                _travelR = (-rigth.transform.InverseTransformPoint(_wheelHit.point).y - rigth.radius) / rigth.suspensionDistance;

            // Example: travel 0.5 on the left and 0.7 on the right with antiRoll 5000 gives a
            // force of -1000. The more compressed left side is pushed up by 1000 and the right
            // side is pushed down by 1000.
            var antiRollForce = (_travelL - _travelR) * antiRoll;

            if (groundedL)
                _rigidbody.AddForceAtPosition(left.transform.up * -antiRollForce, left.transform.position);

            if (groundedR)
                _rigidbody.AddForceAtPosition(rigth.transform.up * antiRollForce, rigth.transform.position);
        }
    }
}
