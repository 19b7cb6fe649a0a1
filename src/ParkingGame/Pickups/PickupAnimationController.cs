/*
 * Plays an idle clip on Awake. When Play is called it plays the pickup clip and raises
 * PickupAnimationFinished once that clip stops.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ParkingGame.Pickups {
	public class PickupAnimationController : MonoBehaviour {
		public Animation	anim;
		public string		idleClipName;
		public string		pickupClipName;

		private void Awake() {
			if (anim == null) {
				anim = GetComponentInChildren<Animation>();
			}

			if (anim != null) {
				anim.Play( idleClipName );
			}
		}

		public void Play() {
			// With no Animation, or when the pickup clip cannot be started, the object is
			// deactivated and the finish event fires at once.
			if ( anim == null || !anim.Play( pickupClipName ) ) {
				gameObject.SetActive( false );
				OnPickupAnimationFinished();
			} else {
				StartCoroutine( WaitForAnimation( anim ) );
			}
		}

		/// <summary>
		/// Waits at least one frame before checking isPlaying, then raises the finish event after
		/// playback stops.
		/// </summary>
		private IEnumerator WaitForAnimation( Animation animation ) {
			do {
				yield return null;
			} while ( animation.isPlaying );

			OnPickupAnimationFinished();
		}

		public event Action PickupAnimationFinished;

		private void OnPickupAnimationFinished() {
			if ( PickupAnimationFinished != null ) {
				PickupAnimationFinished();
			}
		}
	}
}
