using System;
using ParkingGame.Levels;
using UnityEngine;

namespace ParkingGame.Pickups {
	/// <summary>
	/// Level item collected when a collider on the "Vehicle" layer enters its trigger.
	/// </summary>
	public class Pickup : LevelElement {
		public string						pickupName;
		public PickupAnimationController	pickupAnimController;

		private int vehicleLayer;

		protected override void Awake() {
			base.Awake();

			vehicleLayer = LayerMask.NameToLayer( "Vehicle" );

			// Only an auto-found controller gets the finish handler; one assigned in the inspector
			// never hides this object.
			if (pickupAnimController == null) {
				pickupAnimController = GetComponentInChildren<PickupAnimationController>();

				if (pickupAnimController != null) {
					pickupAnimController.PickupAnimationFinished += HandlePickupAnimationFinished;
				}
			}
		}

		protected virtual void Start() {
			if ( PickupManager.Instance != null ) {
				PickupManager.Instance.RegisterClient( this );
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();

			if ( PickupManager.Instance != null ) {
				PickupManager.Instance.RemoveClient( this );
			}

			if (pickupAnimController != null) {
				pickupAnimController.PickupAnimationFinished -= HandlePickupAnimationFinished;
			}
		}

		/// <summary>
		/// Fires on every entry, so one item can report several pickups before it is deactivated.
		/// </summary>
		private void OnTriggerEnter( Collider collider ) {
			if ( collider.gameObject.layer == vehicleLayer) {
				HandlePickedUp();
			}
		}

		protected virtual void HandlePickedUp() {
			if (pickupAnimController != null) {
				pickupAnimController.Play();
			} else {
				HandlePickupAnimationFinished();
			}
			OnPickedUp();
		}

		protected virtual void HandlePickupAnimationFinished() {
			gameObject.SetActive( false );
		}

		public event Action<Pickup> PickedUpEvent;

		protected virtual void OnPickedUp() {
			if ( PickedUpEvent != null ) {
				PickedUpEvent( this );
			}
		}
	}
}
