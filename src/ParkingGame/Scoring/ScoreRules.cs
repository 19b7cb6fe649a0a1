/*
 * Converts between the saved per-level vehicle dictionaries and the flat per-level list used by
 * callers, and picks the vehicles a level unlock applies to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParkingGame.Scoring
{
	public class ScoreRules
	{
		/// <summary>
		/// Produces one entry per level, taking the first record in each dictionary whatever its
		/// vehicle key; vehicleType is not consulted. A null or empty slot yields a new default
		/// record, and null input yields an empty list.
		/// </summary>
		public static List<LevelScoreData> ExtractScores( VehicleType vehicleType, ScoresData loadedScores )
		{
			List<LevelScoreData> resultScores = new List<LevelScoreData>();

			if( loadedScores != null && loadedScores.ModeScores != null )
			{
				for( int i = 0; i < loadedScores.ModeScores.Count; i++ )
				{
					if( loadedScores.ModeScores[ i ] == null || loadedScores.ModeScores[ i ].Count == 0 )
					{
						// Add empty data //
						resultScores.Add( new LevelScoreData() );
					}
					else
					{
						resultScores.Add( loadedScores.ModeScores[ i ].Values.First() );
					}
				}
			}
			return resultScores;
		}

		/// <summary>
		/// A level that already has records gets the new value under its first key; an empty level
		/// gets it under vehicleType. The list must not be longer than ModeScores, or the indexing
		/// throws.
		/// </summary>
		public static void ApplyScores( VehicleType vehicleType, List<LevelScoreData> savedScores, ref ScoresData scores )
		{
			for( int i = 0; i < savedScores.Count; i++ )
			{
				if( scores.ModeScores[ i ].Count > 0 )
				{
					scores.ModeScores[ i ][ scores.ModeScores[ i ].Keys.First() ] = savedScores[ i ];
				}
				else
				{
					scores.ModeScores[ i ][ vehicleType ] = savedScores[ i ];
				}
			}
		}

		/// <summary>
		/// Returns every VehicleType value whatever the argument, so an unlock applies to all
		/// vehicles.
		/// </summary>
		public static VehicleType[] GetVehiclesForLevelUnlock( VehicleType vehicleType )
		{
			return (VehicleType[])Enum.GetValues( typeof( VehicleType ) );
		}
	}
}
