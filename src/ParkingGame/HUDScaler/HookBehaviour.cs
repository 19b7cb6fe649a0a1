/*
 * Applies a Unity quality level chosen per device type. InitFunctionalityParams turns the
 * inspector list DevicesClass into a QUALITY_SETTINGS parameter set with one device entry for each
 * element, each storing its quality name under the "quality" key. SetParameters receives a
 * dictionary with that key and switches QualitySettings to the level whose name matches.
 */
using System.Collections.Generic;
using ParkingGame.HUDScaler;
using UnityEngine;

namespace ParkingGame.HUDScaler
{
public class HookBehaviour : ChangeParametersOnTargetPerformanceBaseClass
{
	public QualityDeviceChange[] DevicesClass;
	
	private readonly string qualityParamName = "quality";

	protected override bool SetParameters(Dictionary<string, string> parameters)
	{
		bool found = false;
		string value = null;

		// found becomes true whenever the key is present, even if no quality level has that name
		// and nothing changes.
		if (parameters != null && parameters.Count > 0 && parameters.TryGetValue(qualityParamName, out value))
		{
			found = true;
			
			//Set Quality
			for (int e = 0; e < QualitySettings.names.Length; ++e)
			{
				string qualityName = QualitySettings.names[e];
				if (qualityName == value)
				{
					Debug.Log("[ BELSARIO ] >>> : Setting Quality to: " + value);
					QualitySettings.SetQualityLevel(e);
					break;
				}
			}
		}
		
		return found;
	}

	protected override void InitFunctionalityParams(Performance.PerformanceFunctionality func)
	{
		localParameters = new Performance.DisabledFunctionalityParams();
		localParameters.functionalityType = Performance.PerformanceFunctionality.QUALITY_SETTINGS;
		
		// With an empty list, deviceParams is left unassigned.
		if (DevicesClass.Length > 0)
		{
			localParameters.deviceParams = new Performance.DisabledDeviceParam[DevicesClass.Length];
			
			for (int i = 0; i < DevicesClass.Length; ++i)
			{
				localParameters.deviceParams[i] = new Performance.DisabledDeviceParam();
				// The device is identified by the enum member's name, e.g. the string form of
				// deviceType.
				localParameters.deviceParams[i].deviceIdentifier = DevicesClass[i].deviceType.ToString();
				localParameters.deviceParams[i].parameters = new Dictionary<string, string>();
				localParameters.deviceParams[i].parameters[qualityParamName] = DevicesClass[i].qualitySettingName;
			}
		}
	}
	
	[System.Serializable]
	public class QualityDeviceChange
	{
		public Performance.iOSDeviceType deviceType;
		public string qualitySettingName;
	}
}
}
