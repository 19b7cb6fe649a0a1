/*
 * Sets the object to ActiveInSandbox in sandbox mode, or to the opposite otherwise.
 */
using UnityEngine;
using Settings;

public class ToggleObjectInSandboxMode : MonoBehaviour {

	public bool ActiveInSandbox = false;
	// Use this for initialization
	void Awake () {
		SetObjectState();
	}

	/// <summary>
	/// The check runs again on each enable.
	/// </summary>
	private void OnEnable()
	{
		SetObjectState();
	}

	private void SetObjectState()
	{
		if (GameSettings.Instance.levelSettings.IsModeSandbox())
			gameObject.SetActive(ActiveInSandbox);
		else
			gameObject.SetActive(!ActiveInSandbox);
	}
}
