/*
 * Loads, caches, saves and unlocks level scores, one file per game mode and difficulty under
 * Scores/. LoadModeScoresRaw is the path every read and unlock takes: it checks the in-memory
 * cache, else loads the file, builds fresh data when none exists, or pads existing data when the
 * mode has gained levels, and caches the result. Public readers and writers go through ScoreRules
 * to turn the per-level vehicle dictionaries into a flat list and back. Unlock methods change the
 * cached objects in place, save them, and raise LevelUnlocked or AllLevelsUnlocked.
 */
using DataManagement;
using ParkingGame.GameConfiguration;
using ParkingGame.Levels;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ParkingGame.Scoring
{
	public class LevelScoreDataManager : DocsDataManager
	{
		/// <summary>
		/// As a struct of two enum fields it compares by value, so two keys built from the same
		/// mode and difficulty find the same cache entry.
		/// </summary>
		public struct ScoreCacheKey
		{
			public GameMode gameMode;
			public GameDifficulty gameDifficulty;

			public ScoreCacheKey( GameMode gameMode, GameDifficulty gameDifficulty )
			{
				this.gameMode = gameMode;
				this.gameDifficulty = gameDifficulty;
			}
		}

		/// <summary>
		/// Also passed to IOUtils.CreateDirectoryInDataPath before a file is first loaded.
		/// </summary>
		private readonly string scorePath = "Scores/";
		private static LevelScoreDataManager instance;

		/// <summary>
		/// Invoked by ClearScoresCache so listeners can reload; as a plain delegate field rather
		/// than an event, any holder can replace or invoke it.
		/// </summary>
		public Action ScoreReloadHandler;

		private Dictionary<ScoreCacheKey, ScoresData> scoresCache = new Dictionary<ScoreCacheKey, ScoresData>();

		/// <summary>
		/// Created on first access.
		/// </summary>
		public static LevelScoreDataManager Instance
		{
			get
			{
				if( instance == null )
				{
					instance = new LevelScoreDataManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// Builds paths of the form Scores/&lt;mode&gt;_&lt;difficulty&gt; from the enum names; no
		/// extension is added here.
		/// </summary>
		private string CreateScoreFilePath( GameMode gameMode, GameDifficulty gameDifficulty )
		{
			return scorePath + gameMode.ToString() + "_" + gameDifficulty.ToString();
		}

		/// <summary>
		/// Drops every cached mode so the next read goes back to disk, then notifies
		/// ScoreReloadHandler if one is set.
		/// </summary>
		public void ClearScoresCache()
		{
			scoresCache.Clear();

			if( ScoreReloadHandler != null )
			{
				ScoreReloadHandler();
			}
		}

		/// <summary>
		/// A missing file, or one with zero level entries, is replaced by freshly initialised data,
		/// which is also saved. The cached object is returned by reference, so callers that change
		/// it change the cache.
		/// </summary>
		private ScoresData LoadModeScoresRaw( GameMode gameMode, GameDifficulty gameDifficulty )
		{
			ScoresData modeScores = null;

			ScoreCacheKey key = new ScoreCacheKey( gameMode, gameDifficulty );

			if( !scoresCache.TryGetValue( key, out modeScores ) )
			{
				IOUtils.CreateDirectoryInDataPath( scorePath );

				modeScores = LoadData<ScoresData>( CreateScoreFilePath( gameMode, gameDifficulty ) );

				if( modeScores == null || modeScores.ModeScores.Count == 0 )
				{
					modeScores = InitModeScoreData( gameMode, gameDifficulty );
				}
				else
				{
					modeScores = MatchScoresWithLevelCount( modeScores, gameMode, gameDifficulty );
				}

				scoresCache[ key ] = modeScores;
			}

			return modeScores;
		}

		/// <summary>
		/// Non-empty level slots come back as the cached objects themselves, so edits to them reach
		/// the cache even before SaveModeScores.
		/// </summary>
		public List<LevelScoreData> LoadModeScores( GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType )
		{
			return ScoreRules.ExtractScores( vehicleType, LoadModeScoresRaw( gameMode, gameDifficulty ) );
		}

		/// <summary>
		/// The list is applied by index, so its order must match the level order returned by
		/// LoadModeScores; the whole mode file is then saved.
		/// </summary>
		public void SaveModeScores( List<LevelScoreData> scoreList, GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType )
		{
			ScoresData modeScores;
			ScoreCacheKey key = new ScoreCacheKey( gameMode, gameDifficulty );

			// Applies scores to cached data. On a cache miss, the data is loaded first and the
			// scores are applied to it.
			if( scoresCache.TryGetValue( key, out modeScores ) )
			{
				ScoreRules.ApplyScores( vehicleType, scoreList, ref modeScores );
			}
			else
			{
				Debug.Log( "<<<<>>>> NOT FOUND IN CACHE" );
				modeScores = LoadModeScoresRaw( gameMode, gameDifficulty );
				ScoreRules.ApplyScores( vehicleType, scoreList, ref modeScores );
			}

			SaveModeScores( modeScores, gameMode, gameDifficulty );
		}

		private void SaveModeScores( ScoresData modeScores, GameMode gameMode, GameDifficulty gameDifficulty )
		{
			SaveData<ScoresData>( CreateScoreFilePath( gameMode, gameDifficulty ), modeScores );
		}

		/// <summary>
		/// Creates one empty vehicle dictionary per level, marks the first levelUnlockCount levels
		/// Unlocked for every vehicle type, and saves at once. Example: 10 levels and an interval
		/// of 3 unlock levels 0 to 2 for each vehicle and leave 3 to 9 empty.
		/// </summary>
		private ScoresData InitModeScoreData( GameMode gameMode, GameDifficulty gameDifficulty )
		{
			ScoresData modeScores = new ScoresData();
			string[] levelList = LevelDataManager.Instance.GetLevelList( gameMode );
			List<Dictionary<VehicleType, LevelScoreData>> data = new List<Dictionary<VehicleType, LevelScoreData>>();

			// Create empty score slots //
			for( int i = 0; i < levelList.Length; i++ )
			{
				data.Add( new Dictionary<VehicleType, LevelScoreData>() );
			}

			// Check how many levels should be unlocked at start //
			object value;
			// Defaults to one; a configured value of zero or less also falls back to one. The
			// unboxing cast needs the parameter to be stored as an int.
			int levelUnlockCount = 1;
			if( GameConfigDataManager.Instance.Config.TryGetCustomParameter( gameMode, SimpleConfigurationParameters.LevelUnlockInterval, out value ) )
			{
				levelUnlockCount = (int)value;

				if( levelUnlockCount <= 0 )
				{
					levelUnlockCount = 1;
				}
			}

			// Skipped when the mode has no levels. An unlock count larger than the level count
			// stops at the end of the list.
			if( data.Count > 0 )
			{
				foreach( VehicleType vehicleType in Enum.GetValues( typeof( VehicleType ) ) )
				{
					for( int i = 0; i < levelUnlockCount && i < data.Count; i++ )
					{
						LevelScoreData levelScoreData = new LevelScoreData();
						levelScoreData.LevelState = LevelState.Unlocked;
						data[ i ][ vehicleType ] = levelScoreData;
					}
				}
			}

			modeScores.ModeScores = data;

			SaveModeScores( modeScores, gameMode, gameDifficulty );

			return modeScores;
		}

		/// <summary>
		/// When the level list has grown past the saved data, adds empty slots and unlocks the
		/// first new level for each vehicle that earned at least one star on the last saved level.
		/// Example: 5 saved slots, 7 levels, a vehicle with 2 stars on level 4 gets level 5
		/// unlocked; level 6 stays empty. The caller sends only non-empty data here, so count is at
		/// least 1; fewer levels than slots leave the data unchanged.
		/// </summary>
		private ScoresData MatchScoresWithLevelCount( ScoresData scores, GameMode mode, GameDifficulty difficulty )
		{
			string[] levelList = LevelDataManager.Instance.GetLevelList( mode );

			if( levelList.Length > scores.ModeScores.Count )
			{
				int count = scores.ModeScores.Count;

				for( int i = scores.ModeScores.Count; i < levelList.Length; i++ )
				{
					scores.ModeScores.Add( new Dictionary<VehicleType, LevelScoreData>() );
				}

				Dictionary<VehicleType, LevelScoreData> lastScores = scores.ModeScores[ count - 1 ];

				foreach( VehicleType vehicleType in lastScores.Keys )
				{
					LevelScoreData scoreData = lastScores[ vehicleType ];

					if( scoreData != null && scoreData.StarCount > 0 )
					{
						LevelScoreData data = new LevelScoreData();
						data.LevelState = LevelState.Unlocked;
						scores.ModeScores[ count ][ vehicleType ] = data;
					}
					SaveModeScores( scores, mode, difficulty );
				}
			}

			return scores;
		}

		/// <summary>
		/// For every mode and difficulty, adds a record for any missing vehicle in each level and
		/// turns Locked into Unlocked, keeping other states. Every file is saved, and
		/// AllLevelsUnlocked fires once at the end.
		/// </summary>
		public void UnlockAllLevels()
		{
			foreach( GameMode gameMode in Enum.GetValues( typeof( GameMode ) ) )
			{
				foreach( GameDifficulty gameDifficulty in Enum.GetValues( typeof( GameDifficulty ) ) )
				{
					ScoresData scoresData = LoadModeScoresRaw( gameMode, gameDifficulty );

					List<Dictionary<VehicleType, LevelScoreData>> levels = scoresData.ModeScores;

					if( levels != null )
					{
						foreach( Dictionary<VehicleType, LevelScoreData> level in levels )
						{
							foreach( VehicleType vehicleType in Enum.GetValues( typeof( VehicleType ) ) )
							{
								LevelScoreData data;

								if( !level.TryGetValue( vehicleType, out data ) )
								{
									data = new LevelScoreData();
									level[ vehicleType ] = data;
								}

								if( data.LevelState == LevelState.Locked )
								{
									data.LevelState = LevelState.Unlocked;
								}
							}
						}
					}

					SaveModeScores( scoresData, gameMode, gameDifficulty );
				}
			}

			OnAllLevelsUnlocked();
		}

		/// <summary>
		/// An index outside the level list does nothing and raises no event. Otherwise every
		/// vehicle from ScoreRules.GetVehiclesForLevelUnlock is set to Unlocked at that index
		/// whatever its previous state, the file is saved, and LevelUnlocked reports the requesting
		/// vehicle.
		/// </summary>
		public void UnlockLevel( GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType, int levelIndex )
		{
			ScoresData scoresData = LoadModeScoresRaw( gameMode, gameDifficulty );

			List<Dictionary<VehicleType, LevelScoreData>> levels = scoresData.ModeScores;

			if( levelIndex >= 0 && levelIndex < levels.Count )
			{
				LevelScoreData data;

				VehicleType[] vehiclesForUnlock = ScoreRules.GetVehiclesForLevelUnlock( vehicleType );

				foreach( VehicleType vt in vehiclesForUnlock )
				{
					if( !levels[ levelIndex ].TryGetValue( vt, out data ) )
					{
						data = new LevelScoreData();
						levels[ levelIndex ][ vt ] = data;
					}

					data.LevelState = LevelState.Unlocked;
				}

				SaveModeScores( scoresData, gameMode, gameDifficulty );
				OnLevelUnlocked( gameMode, gameDifficulty, vehicleType, levelIndex );
			}
		}

		/// <summary>
		/// Level configs are sorted by name and matched to score slots by position, so the sorted
		/// name order must match the saved slot order. If a slot already holds records, the first
		/// stored record is changed whatever its vehicle key. Every mode and difficulty file is
		/// saved, even when no config exists for the mode.
		/// </summary>
		public void UnlockLevelsWithVehicleType( VehicleType vehicleType )
		{

			foreach( GameMode gameMode in Enum.GetValues( typeof( GameMode ) ) )
			{
				foreach( GameDifficulty gameDifficulty in Enum.GetValues( typeof( GameDifficulty ) ) )
				{
					ScoresData scoresData = LoadModeScoresRaw( gameMode, gameDifficulty );
					List<Dictionary<VehicleType, LevelScoreData>> levels = scoresData.ModeScores;

					GameModeConfig mode;
					if( levels != null && GameConfigDataManager.Instance.Config.ModeConfigs.TryGetValue( gameMode, out mode ) )
					{
						if( mode.LevelsConfig != null && mode.LevelsConfig.Count > 0 )
						{
							// Sort levels with names //
							List<KeyValuePair<string, ModeLevelConfig>> levelconfigs = new List<KeyValuePair<string, ModeLevelConfig>>( mode.LevelsConfig );
							// String comparison sorts character by character, so a key ending in
							// 10 comes before one ending in 2.
							levelconfigs.Sort( ( x, y ) => x.Key.CompareTo( y.Key ) );
							KeyValuePair<string, ModeLevelConfig>[] levelKeyArray = levelconfigs.ToArray();

							for( int i = 0; i < levelKeyArray.Length; i++ )
							{
								// Check if it has vehicle type //
								if( levelKeyArray[ i ].Value.VehicleType == vehicleType )
								{
									LevelScoreData data;

									if( levels[ i ].Count > 0 )
									{
										data = levels[ i ][ levels[ i ].Keys.First() ];
									}
									else
									{
										data = new LevelScoreData();
										levels[ i ][ vehicleType ] = data;
									}

									if( data.LevelState == LevelState.Locked )
									{
										data.LevelState = LevelState.Unlocked;
									}
								}
							}
						}
					}

					SaveModeScores( scoresData, gameMode, gameDifficulty );
				}
			}

			OnAllLevelsUnlocked();
		}

		#region Events

		/// <summary>
		/// Raised by UnlockLevel with the mode, difficulty, requesting vehicle and level index.
		/// </summary>
		public event Action<GameMode, GameDifficulty, VehicleType, int> LevelUnlocked;

		private void OnLevelUnlocked( GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType, int levelIndex )
		{
			if( LevelUnlocked != null )
			{
				LevelUnlocked.Invoke( gameMode, gameDifficulty, vehicleType, levelIndex );
			}
		}

		/// <summary>
		/// Raised after UnlockAllLevels and UnlockLevelsWithVehicleType have saved every file.
		/// </summary>
		public event Action AllLevelsUnlocked;

		private void OnAllLevelsUnlocked()
		{
			if( AllLevelsUnlocked != null )
			{
				AllLevelsUnlocked();
			}
		}

		#endregion
	}
}
