/*
 * Returns a copy of a level's settings whose target time is scaled by a factor picked from the
 * game difficulty, and raised further when the more-time purchase or one of its dependencies is
 * owned. One lazily created instance subscribes to the store's purchase event when it is built.
 * ModifySettings calls InitMultiplier first, which writes the factor into a field that the rest of
 * the call reads.
 */
using UnityEngine;
using System.Collections.Generic;
using ParkingGame.Levels;

public class LevelSettingsModifierManager
{
	/// <summary>
	/// InitMultiplier overwrites this on each ModifySettings call, but a difficulty with no
	/// matching case keeps the previous value, which is 0 before any match.
	/// </summary>
	private float modeTimeMultiplier;

	private static LevelSettingsModifierManager instance;

	public static LevelSettingsModifierManager Instance {
		get {

			// The constructor runs here on first access, so the purchase event subscription starts
			// then.
			if (instance == null)
				instance = new LevelSettingsModifierManager ();

			return instance;
		}
	}

	private string iapMoreTimeName = "iap_more_time";

	private LevelSettingsModifierManager ()
	{
		IAP.StoreManager.Instance.InAppPurchuaseSuccess += HandleInAppPurchuaseSuccess;
	}

	private void HandleInAppPurchuaseSuccess (string itemName)
	{
		if (iapMoreTimeName == itemName) {
		}
	}

	public float kidsTimeMultiplier = 2;
	public float funTimeMultiplier = 1.25f;
	public float babyTimeMultiplier = -2 * 2;

	// adjust level settings if more time iap is purchunsed and adjust the time depending on the selected mode
	public LevelSettings ModifySettings (LevelSettings settings, GameDifficulty mode)
	{
		InitMultiplier (mode);

		LevelSettings modifiedSettings = new LevelSettings ();
		modifiedSettings.LevelName = settings.LevelName;

		if (settings.LevelParameters != null)
			modifiedSettings.LevelParameters = new Dictionary<object, object> (settings.LevelParameters);

		modifiedSettings.TargetTime = settings.TargetTime;
		modifiedSettings.LevelType = settings.LevelType;

		modifiedSettings.EnableIntroCameraAnim = settings.EnableIntroCameraAnim;
		modifiedSettings.LastSelectedIntroCameraAnimation = settings.LastSelectedIntroCameraAnimation;
		modifiedSettings.EnableOverwriteCameraAnimData = settings.EnableOverwriteCameraAnimData;
		modifiedSettings.PitchAngleStart = settings.PitchAngleStart;
		modifiedSettings.YawAngleStart = settings.YawAngleStart;
		modifiedSettings.DistanceStart = settings.DistanceStart;
		modifiedSettings.TargetOffsetStart = settings.TargetOffsetStart;


		if (modifiedSettings.LevelParameters == null)
			modifiedSettings.LevelParameters = new Dictionary<object, object> ();

		// The default limit is the scaled time rounded up and made non-negative, e.g. 30 in Fun
		// mode gives 37.5, stored as 38.
		modifiedSettings.LevelParameters [LevelSettingsParameters.DefaultTimeLimit.ToString ()] = Mathf.Abs (Mathf.Ceil (modifiedSettings.TargetTime * modeTimeMultiplier));

		float totalIAPIncrease = 1;

		if (IAP.StoreManager.Instance.ItemOrDependenciesPurchaseCheck (iapMoreTimeName)) {


			totalIAPIncrease = GetIAPTimeMultiplier ();
		}

		// The scaled time is truncated to int before the purchase factor is applied, then rounded
		// up, e.g. 30 × 1.25 = 37.5 becomes 37, and 37 × 1.5 = 55.5 becomes 56.
		modifiedSettings.TargetTime = Mathf.Ceil ((int)(modifiedSettings.TargetTime * modeTimeMultiplier) * totalIAPIncrease);

		return modifiedSettings;
	}

	public float GetIAPTimeMultiplier ()
	{
		// When the remote parameter is absent it falls back to 0.5, so the factor is 1.5.
		return 1 + PluginManagerUtil.GetRemoteParameterFloat (RemoteParamName.MORE_TIME_IAP_INCREASE, 0.5f);
	}

	private void InitMultiplier (GameDifficulty mode)
	{
		switch (mode) {
		case GameDifficulty.Normal:
			modeTimeMultiplier = 1;
			break;
		case GameDifficulty.Kids:
			modeTimeMultiplier = kidsTimeMultiplier;
			break;
		case GameDifficulty.Fun:
			modeTimeMultiplier = funTimeMultiplier;
			break;
		case GameDifficulty.Baby:
			modeTimeMultiplier = babyTimeMultiplier;
			break;

		}

	}
}
