/*
 * Serializable hint data: each LevelHint names a level and lists its hints, each with text, an id
 * and a type, and LevelHintAsset stores a list of these per-level entries as a ScriptableObject.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Hints
{

	[System.Serializable]
	public class LevelHint
	{
		public string				levelName;
		public List<Hints> 			hints;

		public LevelHint()			{
			Debug.Log( "LevelHint" );
			levelName = "level00";
			hints = new List<Hints>();			
		}

		[System.Serializable]
		public class Hints
		{		
			public string hint_text;
			public int hint_id;
			public HintType hintType;
		}
		
		public enum HintType
		{
			None		=	0,
			Info		=	1,
			Minimap		= 	2,
			Phone		=	3,
			Pizza		=	4,
			Bike		=	5
		}
		
		
	}

	
	
	public class LevelHintAsset : ScriptableObject
	{
		public List<LevelHint> levelHints = new List<LevelHint>();

		
		public LevelHintAsset()
		{
		}
	}
}
