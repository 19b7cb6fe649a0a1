/*
 * An asynchronous condition that is met while a video ad credit is available. TryFulfilling
 * subscribes to VideoAdRequest's cycle events and shows an ad of videoAdVariant. On completion it
 * spends a credit, optionally closes the video menu and reports fulfilment. On cancellation it
 * shows popupCanceledName and reopens the video menu once that popup closes, without reporting
 * anything. Every outcome handler removes all three ad subscriptions, so each attempt ends in one
 * outcome.
 */
using UnityEngine;

public class WatchVideoAdCondition : ButtonConditionAsync {
	public string videosMenuName = "CrashVideoAdMenu";
	public string popupCanceledName = "VideoAdCanceledMenu";
	public string popupFailedName = "VideoAdNotAvailableMenu";
	public bool closeMenuWhenFinished = true;
	public VideoAdRequest.VideoAdVariant videoAdVariant = VideoAdRequest.VideoAdVariant.CRASH;

	public WatchVideoAdCondition() {

	}

	protected void Awake() {
		// Registered for this object's lifetime; OnDestroy removes it.
		VideoAdRequest.RegisterVideoAdMenu(videosMenuName, videoAdVariant);
	}

	protected void OnDestroy() {
		VideoAdRequest.RemoveVideoAdMenu(videosMenuName);
	}

	private void HandleVideoAdCycleFailed(VideoAdRequest.VideoAdVariant videoAdVariant) {
		VideoAdRequest.VideoAdCycleCompleted -= HandleVideoCycleComplete;
		VideoAdRequest.VideoAdCycleCanceled -= HandleVideoCycleCancel;
		VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
		MenuManager.Instance.CloseMenu(videosMenuName);
		// The failure is reported only after the player closes the failure popup, not when the ad
		// fails; the video menu then reopens, as after a cancel.
		MenuManager.Instance.MenuClose += HandleMenuClose;
		MenuManager.Instance.OpenMenu(popupFailedName, true);
	}

	private void HandleMenuClose(MenuWindow obj) {
		// MenuClose fires for every menu, so the handler filters by name and unsubscribes only for
		// the failure popup.
		if(obj.name == popupFailedName) {
			MenuManager.Instance.MenuClose -= HandleMenuClose;
			MenuManager.Instance.OpenMenu(videosMenuName, true);
			OnConditionFailedEvent();
		}
	}

	private void HandleVideoCycleComplete(VideoAdRequest.VideoAdVariant videoAdVariant) {
		VideoAdRequest.VideoAdCycleCompleted -= HandleVideoCycleComplete;
		VideoAdRequest.VideoAdCycleCanceled -= HandleVideoCycleCancel;
		VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
		if(closeMenuWhenFinished) {
			MenuManager.Instance.CloseMenu(videosMenuName);
		}
		// The credit is spent before fulfilment listeners are told.
		VideoAdRequest.UseVideoAdCredit();
		OnConditionFullfilled();
	}

	private void HandleVideoCycleCancel(VideoAdRequest.VideoAdVariant videoAdVariant) {
		VideoAdRequest.VideoAdCycleCompleted -= HandleVideoCycleComplete;
		VideoAdRequest.VideoAdCycleCanceled -= HandleVideoCycleCancel;
		VideoAdRequest.VideoAdCycleFailed -= HandleVideoAdCycleFailed;
		MenuManager.Instance.CloseMenu(videosMenuName);
		MenuManager.Instance.MenuClose += HandleCancelMenuClose;
		MenuManager.Instance.OpenMenu(popupCanceledName, true);
	}

	private void HandleCancelMenuClose(MenuWindow obj) {
		if(obj.name == popupCanceledName) {
			MenuManager.Instance.MenuClose -= HandleCancelMenuClose;
			// Closes the cancel popup by name before the video menu is reopened.
			MenuManager.Instance.CloseMenu(obj.name);
			MenuManager.Instance.OpenMenu(videosMenuName, true);
		}
	}

	public override bool IsFullfiled() {
		if(VideoAdRequest.VideoAdCredit > 0) {
			return true;
		}
		return false;
	}
	 
	public override void TryFulfilling() {
		// Each call adds one handler per event, and whichever outcome handler runs first removes
		// all three.
		VideoAdRequest.VideoAdCycleCompleted += HandleVideoCycleComplete;
		VideoAdRequest.VideoAdCycleCanceled += HandleVideoCycleCancel;
		VideoAdRequest.VideoAdCycleFailed += HandleVideoAdCycleFailed;
		VideoAdRequest.ShowVideoAdOnly(videoAdVariant);
	}
}
