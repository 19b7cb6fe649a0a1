/*
 * A scene singleton that keeps a list of registered pickups. It forwards each pickup's
 * PickedUpEvent through its own PickupEvent, so listeners subscribe once to the manager instead of
 * to every pickup.
 */
using System;
using System.Collections.Generic;
using ParkingGame.Gameplay;
using UnityEngine;

namespace ParkingGame.Pickups {
	public class PickupManager : MonoBehaviour {
		public List< Pickup > Pickups { get; private set; }

		private static PickupManager instance;

		/// <summary>
		/// The first access searches the scene with FindObjectOfType and caches the result. It
		/// returns null when the scene has no manager.
		/// </summary>
		public static PickupManager Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType( typeof( PickupManager ) ) as PickupManager;
				}
				return instance;
			}
		}

		private void Awake () {
			// The list is created here, so RegisterClient only works once this Awake has run.
			Pickups = new List< Pickup >();
		}
		
		private void Start () {
			if ( GameManager.Instance != null ) {
				GameManager.Instance.LevelLoaded += HandleLevelManagerInstanceLevelLoaded;
			}
		}

		private void OnDestroy() {
			if ( GameManager.Instance != null ) {
				GameManager.Instance.LevelLoaded -= HandleLevelManagerInstanceLevelLoaded;
			}

			// Clearing the event and the static reference lets the next Instance access search the
			// scene again.
			PickupEvent = null;
			instance = null;
		}

		private void HandleLevelManagerInstanceLevelLoaded() {
		}

		/// <summary>
		/// Registering the same pickup twice adds it to the list twice and subscribes twice, so its
		/// pickup is forwarded twice.
		/// </summary>
		public void RegisterClient(Pickup picup) {
			Pickups.Add( picup );
			picup.PickedUpEvent += HandlePickedUp;
		}

		public void RemoveClient(Pickup pickup) {
			Pickups.Remove( pickup );
			pickup.PickedUpEvent -= HandlePickedUp;
		}

		private void HandlePickedUp( Pickup waypoint ) {
			OnPickup( waypoint );
		}
		
		public event Action<Pickup> PickupEvent;

		private void OnPickup(Pickup waypoint) {
			if ( PickupEvent != null ) {
				PickupEvent( waypoint );
			}
		}
	}
}
