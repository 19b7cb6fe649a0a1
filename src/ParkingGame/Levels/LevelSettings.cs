/*
 * Holds one level's settings as plain read/write properties with no checks, so a new instance
 * keeps type defaults: null strings and dictionary, zero numbers, false flags.
 */
using System.Collections.Generic;

namespace ParkingGame.Levels
{
	public class LevelSettings
	{
		public LevelSettings()
		{
		}

		public string LevelName {get;set;}
		public float TargetTime {get;set;}
		public int LevelType { get; set; }

		public int LastSelectedIntroCameraAnim { get; set; }

		public string LastSelectedIntroCameraAnimation { get; set; }

		public bool EnableIntroCameraAnim {get;set;}
		public bool EnableOverwriteCameraAnimData {get;set;}
		public float YawAngleStart {get;set;}
		public float DistanceStart {get;set;}
		public TransformValue TargetOffsetStart {get;set;}
		public float PitchAngleStart {get;set;}
	

		/// <summary>
		/// Keys and values are untyped, and the property starts null, so a dictionary must be
		/// assigned before entries are added.
		/// </summary>
		public Dictionary<object, object> LevelParameters
		{
			get;
			set;
		}

	}
}
