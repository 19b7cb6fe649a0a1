/*
 * Re-raises Unity's trigger enter and exit callbacks on this object as C# events that other
 * scripts can subscribe to; each is skipped when it has no handlers.
 */
using UnityEngine;
using System;

public class TriggerObject : MonoBehaviour {

	public event Action<Collider> TriggerEnter;
    public event Action<Collider> TriggerExit;

    void OnTriggerEnter(Collider collider) {
		CallTriggerEnter (collider);
	}

    void OnTriggerExit(Collider collider) {
		CallTriggerExit (collider);
	}

	void CallTriggerEnter(Collider collider) {
		if (TriggerEnter != null) {
			TriggerEnter (collider);
		}
	}

    void CallTriggerExit(Collider collider) {
		if (TriggerExit != null) {
			TriggerExit (collider);
		}
	}
}
