/*
 * Turns the object off when the current game mode matches any entry in gameMode.
 */
using UnityEngine;
using Settings;

public class DisableObjectInMode : MonoBehaviour {

	public GameMode[] gameMode;

	// Use this for initialization
	void Awake () {
		SetObjectState();
	}

	/// <summary>
	/// This check runs again on every enable, so re-enabling the object in a listed mode switches
	/// it straight back off. The code never switches it on.
	/// </summary>
	private void OnEnable()
	{
		SetObjectState();
	}

	private void SetObjectState()
	{
		for (int i = 0; i < gameMode.Length; i++)
		{
			if (GameSettings.Instance.levelSettings.GameMode == gameMode[i])
			{
				gameObject.SetActive(false);
				break;
			}
		}
	}
}
