using UnityEngine;
using System;
using ParkingGame.Levels;

/// <summary>
/// Starts the crane "down" animation when a non-trailer collider enters and queues "up" then "idle"
/// when it leaves.
/// </summary>
public class BridgeTrigger : MonoBehaviour {
	
	[HideInInspector]
	public Animation craneAnim;
	// Use this for initialization
	private void Start () {
		GameObject crane = GameObject.Find("DzwigAnim");
		craneAnim = crane.GetComponent<Animation>();
	}
	
	private void OnTriggerEnter (Collider otherCollider) {
		// Colliders whose grandparent is named "Trailer" are ignored, so only the cab drives the
		// crane.
		if (otherCollider.transform.parent != null && otherCollider.transform.parent.parent != null && otherCollider.transform.parent.transform.parent.name.Equals("Trailer"))
			return;
		
		// Lowering only starts from idle, so a second entry while the crane is moving does not
		// restart the animation.
		if (craneAnim.IsPlaying("idle")) {
			craneAnim.Stop();
			craneAnim.Play("down");
		}
	}
	
	private void OnTriggerExit (Collider otherCollider) {
		if (otherCollider.transform.parent != null && otherCollider.transform.parent.parent != null && otherCollider.transform.parent.transform.parent.name.Equals("Trailer"))
			return;
		
		// While "down" is still playing, "up" and "idle" are queued after it, so the crane is never
		// sent up halfway through lowering.
		if (!craneAnim.IsPlaying("down")) {								
			craneAnim.Play("up");
		} else {
			craneAnim.PlayQueued("up");
		}
		craneAnim.PlayQueued("idle");
		
	}
}
