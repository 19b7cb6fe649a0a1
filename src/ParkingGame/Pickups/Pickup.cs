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
		private bool pickedUp;

		protected override void Awake() {
			base.Awake();

			vehicleLayer = LayerMask.NameToLayer( "Vehicle" );

			// Use the controller assigned in the inspector, or find one in the children, and
			// listen for its finish so this object gets hidden.
			if (pickupAnimController == null) {
				pickupAnimController = GetComponentInChildren<PickupAnimationController>();
			}

			if (pickupAnimController != null) {
				pickupAnimController.PickupAnimationFinished += HandlePickupAnimationFinished;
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
		/// Fires on every entry; only the first one reports a pickup until the item is deactivated.
		/// </summary>
		private void OnTriggerEnter( Collider collider ) {
			if ( collider.gameObject.layer == vehicleLayer && !pickedUp) {
				pickedUp = true;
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
			pickedUp = false;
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
