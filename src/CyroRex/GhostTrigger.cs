/*
 * Starts ghost playback when a collider on the Vehicle layer enters this trigger.
 */
using UnityEngine;
using ParkingGame.Levels;

namespace CyroRex
{
	public class GhostTrigger : LevelElement
	{
		void OnTriggerEnter(Collider otherCollider)
		{		
			// Skips colliders whose grandparent is named Trailer; the null checks stop the lookup
			// on a shallow hierarchy.
			if (otherCollider.transform.parent != null && otherCollider.transform.parent.parent != null && otherCollider.transform.parent.transform.parent.name.Equals ("Trailer"))
				return;

			if (otherCollider.gameObject.layer != LayerMask.NameToLayer ("Vehicle")) {
				return;
			}

			GhostManager.Instance.PlayGhost ();
		}
	}
}
