/*
 * Shows or hides its game object by whether a video ad of the chosen variant is available, with
 * stateWithVideoAdSupport choosing which case shows it. The object starts hidden, and the state is
 * set once application initialization is done, then again on each enable and each availability
 * event for its variant.
 */
using UnityEngine;

public class ShowElementWithVideoAdAvailable : MonoBehaviour
{
	public bool					stateWithVideoAdSupport;
	public VideoAdRequest.VideoAdVariant	videoAdVariant = VideoAdRequest.VideoAdVariant.CRASH;

	void Awake()
	{
		transform.gameObject.SetActive(false);

		// Subscribed in Awake, since the hidden object gets no OnEnable until a state shows it.
		VideoAdRequest.VideoAdAvailabilityChange += HandleVideoAdAvailabilityChange;
		if (ApplicationInitialization.IsInitialized)
			Init();
		else
			ApplicationInitialization.InitializedEvent += Init;
	}

	void OnEnable()
	{
		if (ApplicationInitialization.IsInitialized)
			SetState();
	}
	
	void OnDestroy()
	{
		VideoAdRequest.VideoAdAvailabilityChange -= HandleVideoAdAvailabilityChange;
		ApplicationInitialization.InitializedEvent -= Init;
	}

	void Init()
	{
		// Detaches itself so the handler runs at most once from the event.
		ApplicationInitialization.InitializedEvent -= Init;

		SetState();
	}

	void HandleVideoAdAvailabilityChange(bool obj, VideoAdRequest.VideoAdVariant videoVariant)
	{	
		// Availability events for other variants are ignored.
		if (videoVariant == videoAdVariant)
			SetState(obj);
	}

	bool DetermineState()
	{
		return VideoAdRequest.IsVideoAdAvailable(videoAdVariant);
	}

	void SetState()
	{
		SetState(DetermineState());
	}

	/// <summary>
	/// With stateWithVideoAdSupport false the logic inverts: an available ad hides the object and a
	/// missing one shows it.
	/// </summary>
	void SetState(bool videoAdsAvailable)
	{
		if (videoAdsAvailable)
			gameObject.SetActive(stateWithVideoAdSupport);
		else
			gameObject.SetActive(!stateWithVideoAdSupport);
	}
}
