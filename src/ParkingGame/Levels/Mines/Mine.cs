/*
 * A level element that gives a vehicle entering its trigger one explosion impulse through
 * MineManager, then ignores further hits for four seconds. It does nothing while the game is
 * paused or on Baby difficulty.
 */
using UnityEngine;
using System.Collections;
using ParkingGame.Gameplay;

namespace ParkingGame.Levels.Mines
{
	public class Mine : LevelElement
	{
		#region Fields

		private bool _canApplyForce = true;
		public float explosionForceMultiplier = 6f;
		public float explosionRadius = 5f;
		public float upwardsModifier = 3f;
		#endregion //Fields

		#region Properties
		public bool CanApplyForce
		{
			get { return _canApplyForce; }
		}
		#endregion //Properties

		void OnTriggerEnter(Collider other)
		{
			if (GameManager.Instance.IsPaused || Settings.GameSettings.Instance.levelSettings.GameDifficulty == GameDifficulty.Baby)
			{
				return;
			}
			if (other.gameObject.layer == LayerMask.NameToLayer("Vehicle"))
			{
				// Looks for the rigidbody two levels above the collider first, then falls back to
				// one on the collider itself.
				Rigidbody hitRigidbody = other.transform.parent.transform.parent.GetComponent<Rigidbody>();

				if (hitRigidbody == null)
				{
					hitRigidbody = other.GetComponent<Rigidbody>();
				}

				if (hitRigidbody != null)
				{
					if (_canApplyForce)
					{
						// Cleared before exploding and restored by ResetMe four seconds later, so
						// repeated trigger entries push the vehicle only once.
						_canApplyForce = false;
						MineManager.Instance.Explode(transform.position, hitRigidbody, explosionForceMultiplier, explosionRadius, upwardsModifier);
						StartCoroutine("ResetMe");
					}
				}
				else
				{
					Debug.Log("Did not find rigidbody");
				}
			}

		}

		public IEnumerator ResetMe()
		{
			yield return new WaitForSeconds(4f);

			ResetObjectState();
		}

		public override void ResetObjectState()
		{
			base.ResetObjectState();
			_canApplyForce = true;
		}
	}
}
