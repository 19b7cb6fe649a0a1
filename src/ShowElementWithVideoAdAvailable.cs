using UnityEngine;

public class ShowElementWithVideoAdAvailable : MonoBehaviour
{
	public bool					stateWithVideoAdSupport;
	public VideoAdRequest.VideoAdVariant	videoAdVariant = VideoAdRequest.VideoAdVariant.CRASH;

	void Awake()
	{
		// Stays hidden until SetState runs.
		transform.gameObject.SetActive(false);
	}

	void OnEnable()
	{}
	
	void OnDestroy()
	{
	}

	void Init()
	{
	}

	void HandleVideoAdAvailabilityChange(bool obj, VideoAdRequest.VideoAdVariant videoVariant)
	{	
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
	/// Active equals stateWithVideoAdSupport when an ad is available and its inverse otherwise, so
	/// false shows the element only without ads.
	/// </summary>
	void SetState(bool videoAdsAvailable)
	{
		if (videoAdsAvailable)
			gameObject.SetActive(stateWithVideoAdSupport);
		else
			gameObject.SetActive(!stateWithVideoAdSupport);
	}
}
