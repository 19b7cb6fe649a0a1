using System.Collections.Generic;

namespace ParkingGame.Levels
{
	/// <summary>
	/// One element of a level file: the Resources path of the prefab it is built from, its transform and
	/// its own parameters.
	/// </summary>
	public class LevelElementSerializable
	{
		public string ElementPath { get; set; }

		public TransformValue TransformValue { get; set; }

		public Dictionary<object, object> ElementParameters { get; set; }
	}
}
