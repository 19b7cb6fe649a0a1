/*
 * Plays two particle systems and one randomly chosen sound when a vehicle cab enters the trigger,
 * and stops and clears the particles whenever a level loads. Awake subscribes to LevelLoaded right
 * away if GameManager already exists; otherwise it waits for InstanceInit and subscribes then.
 * OnDestroy removes both subscriptions. The local position of rootAnim is saved to and restored
 * from the element's parameter dictionary as three floats.
 */
using UnityEngine;
using System.Collections.Generic;
using ParkingGame.Levels;
using ParkingGame.Waypoints;
using ParkingGame.Gameplay;
using System;

public class FireworksTrigger : LevelElement {
	public Transform rootAnim;
	public ParticleSystem fireworksAnim1;
	public ParticleSystem fireworksAnim2;
	/// <summary>
	/// Counts vehicle entries. Fireworks start only while it is zero, so later entries do not
	/// restart them until HandleLevelLoaded sets it back to zero.
	/// </summary>
	private int inZone;
	public AudioClip[] fireworksSounds;

	[HideInInspector]
	public int objectCount = 2;

	protected override void Awake () {
		base.Awake();

		if (GameManager.Instance != null) {
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		} else {
			// GameManager may not exist yet during Awake, so the LevelLoaded subscription waits
			// until HandleInstanceInit runs.
			GameManager.InstanceInit += HandleInstanceInit;
		}
	}

	private void HandleInstanceInit() {
		GameManager.Instance.LevelLoaded += HandleLevelLoaded;
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		if (GameManager.Instance != null) {
			GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
		}

		GameManager.InstanceInit -= HandleInstanceInit;
	}

	public override void ResetObjectState () {}


	private void HandleLevelLoaded() {
		inZone = 0;
		fireworksAnim1.Stop();
		fireworksAnim2.Stop();
		fireworksAnim1.Clear();
		fireworksAnim2.Clear();
	}

	private void HandleGameRestart() {
		inZone = 0;
		fireworksAnim1.Stop();
		fireworksAnim2.Stop();
		fireworksAnim1.Clear();
		fireworksAnim2.Clear();
	}

	void OnTriggerEnter(Collider otherCollider) {
		if (otherCollider.gameObject.layer != LayerMask.NameToLayer("Vehicle"))
			return;
		// Colliders whose grandparent is named "Trailer" are skipped, so a cab pulling trailers
		// counts once.
		if (otherCollider.transform.parent.transform.parent.name.Equals("Trailer"))
			return;

		if (inZone == 0) {
			fireworksAnim1.Play();
			fireworksAnim2.Play();
			// Range with int arguments excludes the upper bound, so r stays within 0 to Length -
			// 1.
			int r = UnityEngine.Random.Range(0, fireworksSounds.Length);
			GetComponent<AudioSource>().clip = fireworksSounds[r];
			GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
		}

		inZone++;
	}

	void OnTriggerExit(Collider otherCollider) {
		if (otherCollider.gameObject.layer != LayerMask.NameToLayer("Vehicle"))
			return;
		if (otherCollider.transform.parent.transform.parent.name.Equals("Trailer"))
			return;

		if (inZone < 0)
		{
			inZone = 0;
		}
		if (inZone == 0) {
		}
	}

	protected override void ElementParametersLoaded() {
		base.ElementParametersLoaded();

		if (elementParameters != null) {
			// Values are unboxed as float, which matches the floats that ElementParametersSaving
			// stores under the same keys.
			rootAnim.localPosition = new Vector3((float)elementParameters["posX"], (float)elementParameters["posY"], (float)elementParameters["posZ"]);
		}
	}

	protected override void ElementParametersSaving() {
		base.ElementParametersSaving();

		if (elementParameters == null) {
			// The dictionary is created on the first save when the element has no parameters yet.
			elementParameters = new Dictionary<object, object>();
		}

		elementParameters["posX"] = rootAnim.localPosition.x;
		elementParameters["posY"] = rootAnim.localPosition.y;
		elementParameters["posZ"] = rootAnim.localPosition.z;
	}
}
