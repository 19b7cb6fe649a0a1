using UnityEngine;

/// <summary>
/// Active only while the recorder offers a rewind on demand (after a crash that lets the player
/// choose to rewind); hidden otherwise.
/// </summary>
public class ShowElementWithRewindOnDemand : MonoBehaviour
{
	void Awake()
	{
		// Subscribed in Awake, since the hidden object gets no OnEnable until the offer shows it.
		GameStateRecorder.Instance.RewindOnDemandStateChanged += SetState;
		SetState(GameStateRecorder.Instance.RewindOnDemandActive);
	}

	void OnDestroy()
	{
		if (GameStateRecorder.Instance != null)
		{
			GameStateRecorder.Instance.RewindOnDemandStateChanged -= SetState;
		}
	}

	void SetState(bool rewindOnDemand)
	{
		gameObject.SetActive(rewindOnDemand);
	}
}
