using UnityEngine;

namespace Performance
{
	/// <summary>
	/// Sorts the device into a performance class and answers which features run how on it.
	/// </summary>
	public class DevicePerformance
	{
		private static DevicePerformance instance;

		public static DevicePerformance Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new DevicePerformance();
				}
				return instance;
			}
		}

		private DevicePerformance()
		{
			InitPerformance();
		}

		public DevicePerformanceClass PerformanceClass { get; private set; }

		/// <summary>
		/// Classes the device by its memory, in megabytes.
		/// </summary>
		public void InitPerformance()
		{
			int memory = SystemInfo.systemMemorySize;

			if (memory < 512)
			{
				PerformanceClass = DevicePerformanceClass.Slow;
			}
			else if (memory < 1024)
			{
				PerformanceClass = DevicePerformanceClass.Medium_Slow;
			}
			else if (memory < 2048)
			{
				PerformanceClass = DevicePerformanceClass.Medium;
			}
			else
			{
				PerformanceClass = DevicePerformanceClass.Fast;
			}
		}

		/// <summary>
		/// True when the device's class is the given one or slower.
		/// </summary>
		public bool ClassSlowerEqual(DevicePerformanceClass performanceClass)
		{
			return PerformanceClass <= performanceClass;
		}

		public bool IsOpenGL1()
		{
			return SystemInfo.graphicsDeviceVersion.StartsWith("OpenGL ES 1");
		}

		/// <summary>
		/// The remote settings of the feature; null when none are set.
		/// </summary>
		public DisabledFunctionalityParams GetRemoteSettings(PerformanceFunctionality functionality)
		{
			foreach (DisabledFunctionalityParams parameters in PluginManagerUtil.GetRemoteStructures<DisabledFunctionalityParams>())
			{
				if (parameters.functionalityType == functionality)
				{
					return parameters;
				}
			}
			return null;
		}

		/// <summary>
		/// The entry of the slowest class the device still counts under; null when there is none.
		/// </summary>
		public DisabledClassParam GetValueForCurrentClass(DisabledFunctionalityParams parameters)
		{
			DisabledClassParam result = null;

			if (parameters.classParams != null)
			{
				foreach (DisabledClassParam classParam in parameters.classParams)
				{
					if (ClassSlowerEqual(classParam.performanceClass) &&
						(result == null || classParam.performanceClass < result.performanceClass))
					{
						result = classParam;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// True when the feature's remote settings name a class the device counts under.
		/// </summary>
		public bool IsFunctionalityDisabledOnDevice(PerformanceFunctionality functionality)
		{
			DisabledFunctionalityParams parameters = GetRemoteSettings(functionality);

			return parameters != null && GetValueForCurrentClass(parameters) != null;
		}
	}
}
