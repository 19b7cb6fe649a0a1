using IAP;

/// <summary>
/// Pays for store items with rewarded videos: each watched video is handed to the store, which
/// counts it toward the item.
/// </summary>
public class ADHelper
{
	private static ADHelper instance;

	private string rewardItemID;

	public static ADHelper Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ADHelper();
			}
			return instance;
		}
	}

	public void ShowRewardVideo(string iapID)
	{
		// Only the last requested item is rewarded.
		Detach();
		rewardItemID = iapID;
		VideoAdRequest.VideoAdCycleCompleted += HandleVideoAdCycleCompleted;
		VideoAdRequest.VideoAdCycleCanceled += HandleVideoAdCycleNotWatched;
		VideoAdRequest.VideoAdCycleFailed += HandleVideoAdCycleNotWatched;
		VideoAdRequest.ShowVideoAdOnly(VideoAdRequest.VideoAdVariant.VIDEO);
	}

	private void HandleVideoAdCycleCompleted(VideoAdRequest.VideoAdVariant variant)
	{
		if (variant != VideoAdRequest.VideoAdVariant.VIDEO)
			return;
		Detach();
		StoreManager.Instance.ProcessInappSuccess(rewardItemID);
	}

	/// <summary>
	/// A cancelled or failed video earns nothing and ends the purchase as failed.
	/// </summary>
	private void HandleVideoAdCycleNotWatched(VideoAdRequest.VideoAdVariant variant)
	{
		if (variant != VideoAdRequest.VideoAdVariant.VIDEO)
			return;
		Detach();
		StoreManager.Instance.OnInAppPutchuaseFail(rewardItemID);
	}

	private void Detach()
	{
		VideoAdRequest.VideoAdCycleCompleted -= HandleVideoAdCycleCompleted;
		VideoAdRequest.VideoAdCycleCanceled -= HandleVideoAdCycleNotWatched;
		VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleNotWatched;
	}
}
