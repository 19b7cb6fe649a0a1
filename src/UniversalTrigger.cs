/*
 * Sends AnimationStart to AnimObject when a vehicle-layer collider enters, and AnimationBack when
 * one leaves.
 */
using UnityEngine;

public class UniversalTrigger : MonoBehaviour {

	public GameObject AnimObject;
	
	void OnTriggerEnter (Collider otherCollider) {
		if (otherCollider.gameObject.layer != LayerMask.NameToLayer("Vehicle"))
			return;

		AnimObject.SendMessage("AnimationStart");
	}
	
	void OnTriggerExit (Collider otherCollider) {
		if (otherCollider.gameObject.layer != LayerMask.NameToLayer("Vehicle"))
			return;

		AnimObject.SendMessage("AnimationBack");		

	}
}
