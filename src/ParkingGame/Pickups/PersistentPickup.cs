/*
 * A pickup whose active state is saved per level under a GUID. On Start it registers with
 * PersistentLevelStateManager and applies any stored state. It reports false through StateChanged
 * when picked up.
 */
using System;
using System.Collections.Generic;
using ParkingGame.Levels;
using UnityEngine;

namespace ParkingGame.Pickups {
	public class PersistentPickup : Pickup, IPersistentLevelObject {
		[HideInInspector]
		public string elementGUID;

		/// <summary>
		/// On first read with no GUID set, a new one is created and stored, so later reads and
		/// saves return the same value.
		/// </summary>
		public string ElementGUID {
			get {
				if ( String.IsNullOrEmpty( elementGUID ) ) {
					elementGUID = Guid.NewGuid().ToString();
				}

				return elementGUID;
			}
			set {
				elementGUID = value;
			}
		}

		protected override void Start() {
			PersistentLevelStateManager.Instance.RegisterClient( this );

			object state = PersistentLevelStateManager.Instance.GetObjectState( ElementGUID );
			SetObjectState( state );

			// base.Start, and with it the PickupManager registration, runs only when a stored
			// state exists and is true. With no stored state it is skipped.
			if (state != null && (bool)state ) {
				base.Start();
			}

		}

		public void SetObjectState(object state) {
			if (state != null) {
				gameObject.SetActive( (bool) state );
			}
		}

		protected override void ElementParametersSaving() {
			base.ElementParametersSaving();
			if (elementParameters == null) {
				elementParameters = new Dictionary<object, object>();
			}

			// Saves the GUID so that ElementParametersLoaded can restore the same identity.
			elementParameters[ "GUID" ] = ElementGUID;
		}

		protected override void ElementParametersLoaded() {
			base.ElementParametersLoaded();

			if ( elementParameters[ "GUID" ] != null ) {
				elementGUID = (string)elementParameters[ "GUID" ];
			}
		}

		public event ObjectStateChanged StateChanged;

		/// <summary>
		/// StateChanged fires with false before the base pickup handling runs.
		/// </summary>
		protected override void OnPickedUp() {
			if ( StateChanged != null ) {
				StateChanged( this, false );
			}
			base.OnPickedUp();
		}
	}
}
