/*
 * Switches the object to stateWithOfferWall when an offer wall is available, or to the opposite
 * otherwise.
 */
using UnityEngine;
using IAP;

public class ShowElementWithOfferWall : MonoBehaviour
{
	public bool stateWithOfferWall = true;

	/// <summary>
	/// Refresh is bound in Awake and stays bound while the object is inactive, so a refresh can
	/// switch it back on.
	/// </summary>
	private void Awake()
	{
		ApplicationInitialization.Refresh += SetState;

		if (ApplicationInitialization.IsInitialized)
			Init();
		else
			ApplicationInitialization.InitializedEvent += Init;
	}

	private void OnEnable()
	{
		if (ApplicationInitialization.IsInitialized)
			SetState();
	}

	private void OnDestroy()
	{
		ApplicationInitialization.InitializedEvent -= Init;
		ApplicationInitialization.Refresh -= SetState;
	}

	/// <summary>
	/// Runs once. It unbinds itself so that later initialization events do not run it again.
	/// </summary>
	private void Init()
	{
		ApplicationInitialization.InitializedEvent -= Init;

		SetState();
	}

	private void SetState()
	{
		SetState(StoreManager.Instance.IsOfferWallAvailable());
	}

	private void SetState(bool wallEnabled)
	{
		if (wallEnabled)
			gameObject.SetActive(stateWithOfferWall);
		else
			gameObject.SetActive(!stateWithOfferWall);
	}
}
