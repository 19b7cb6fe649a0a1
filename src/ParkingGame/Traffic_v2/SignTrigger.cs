/*
 * Base trigger for sign lines. Awake finds the nearest Sign on this object or a parent. Enter and
 * exit events from colliders on layers in triggerLayer then go to OnEnter and OnExit, which
 * subclasses override.
 */
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    public class SignTrigger : MonoBehaviour
    {
        public LayerMask triggerLayer;

        protected Sign _sign;

        protected virtual void Awake()
        {
            _sign = GetComponentInParent<Sign>();
        }

        void OnTriggerEnter(Collider other)
        {
            // Tests the mask bit for the collider's layer; e.g. layer 8 checks the bit of value
            // 256.
            if ((triggerLayer.value & (1 << other.gameObject.layer)) != 0)
            {
                OnEnter();
            }
        }

        void OnTriggerExit(Collider other)
        {
            if ((triggerLayer.value & (1 << other.gameObject.layer)) != 0)
            {
                OnExit();
            }
        }

        protected virtual void OnEnter()
        {
        
        }

        protected virtual void OnExit()
        {
            
        }
    }
}
