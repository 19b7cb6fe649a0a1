/*
 * Switches the object to stateWithRateThisApp when the plugin reports that rating can be shown, or
 * to the opposite otherwise.
 */
using UnityEngine;

public class ShowElementWithRateThisAppAvailable : MonoBehaviour
{
	public bool stateWithRateThisApp = true;

	private void Awake()
	{
		PluginManager.RateThisAppSuccessEvent += HandleRateThisAppSuccessEvent;		
		PluginManager.RateThisAppFailEvent += HandleRateThisAppFailEvent;

		if (ApplicationInitialization.IsInitialized)
			Init();
		else
			ApplicationInitialization.InitializedEvent += Init;
	}

	/// <summary>
	/// Before initialization nothing is applied here. Init does it once initialization completes.
	/// </summary>
	private void OnEnable()
	{
		if (ApplicationInitialization.IsInitialized)
			SetState();
	}

	private void OnDestroy()
	{
		PluginManager.RateThisAppSuccessEvent -= HandleRateThisAppSuccessEvent;		
		PluginManager.RateThisAppFailEvent -= HandleRateThisAppFailEvent;
		ApplicationInitialization.InitializedEvent -= Init;
	}

	/// <summary>
	/// Runs once, because it unbinds itself before applying the state.
	/// </summary>
	private void Init()
	{
		ApplicationInitialization.InitializedEvent -= Init;

		SetState();
	}

	/// <summary>
	/// The state is read from the plugin only at Init and on each later enable. The rate-this-app
	/// result handlers do not change it.
	/// </summary>
	private void SetState()
	{
		bool elementState = false;

		elementState = PluginManager.CanShowRateThisApp();

		SetState(elementState);
	}

	private void SetState(bool elementState)
	{
		if (elementState)
			gameObject.SetActive(stateWithRateThisApp);
		else
			gameObject.SetActive(!stateWithRateThisApp);
	}

	private void HandleRateThisAppFailEvent()
	{
	}

	private void HandleRateThisAppSuccessEvent()
	{
	}
}
