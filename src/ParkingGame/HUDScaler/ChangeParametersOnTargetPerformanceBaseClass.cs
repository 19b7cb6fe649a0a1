using System.Collections.Generic;
using Performance;
using UnityEngine;

namespace ParkingGame.HUDScaler
{
/// <summary>
/// Applies the parameters meant for the device this runs on, taken from the remote settings of the
/// feature or else from the local ones the subclass builds. An entry for the device model (its name
/// begins with the identifier) comes before one for the device's performance class.
/// </summary>
public abstract class ChangeParametersOnTargetPerformanceBaseClass : MonoBehaviour
{
	public PerformanceFunctionality functionality;

	protected DisabledFunctionalityParams localParameters;

	protected virtual void Start()
	{
		InitFunctionalityParams(functionality);

		if (!ApplyParameters(DevicePerformance.Instance.GetRemoteSettings(functionality)))
		{
			ApplyParameters(localParameters);
		}
	}

	/// <summary>
	/// True when an entry for this device was found and SetParameters accepted it.
	/// </summary>
	private bool ApplyParameters(DisabledFunctionalityParams parameters)
	{
		if (parameters == null)
		{
			return false;
		}

		if (parameters.deviceParams != null)
		{
			foreach (DisabledDeviceParam deviceParam in parameters.deviceParams)
			{
				if (SystemInfo.deviceModel.StartsWith(deviceParam.deviceIdentifier) && SetParameters(deviceParam.parameters))
				{
					return true;
				}
			}
		}

		DisabledClassParam classParam = DevicePerformance.Instance.GetValueForCurrentClass(parameters);
		return classParam != null && SetParameters(classParam.parameters);
	}

	/// <summary>
	/// Returns whether the parameters held a value for this component.
	/// </summary>
	protected abstract bool SetParameters(Dictionary<string, string> parameters);

	/// <summary>
	/// Builds localParameters for the feature.
	/// </summary>
	protected abstract void InitFunctionalityParams(PerformanceFunctionality func);
}
}
