using System.Collections.Generic;

namespace ParkingGame.Levels
{
	/// <summary>
	/// A level file (Resources/Levels/&lt;GameMode&gt;/&lt;level name&gt;, in the serializer's XML format):
	/// the level's settings, where the vehicle starts, and its elements.
	/// </summary>
	public class LevelData
	{
		public LevelData()
		{
			Elements = new List<LevelElementSerializable>();
		}

		public LevelSettings LevelSettings { get; set; }

		public TransformValue VehicleTransform { get; set; }

		public List<LevelElementSerializable> Elements { get; set; }
	}
}
