using System;
using System.Collections;
using System.Collections.Generic;
using ParkingGame.GameConfiguration;
using ParkingGame.Levels;
using ParkingGame.Scoring;
using UnityEngine;

namespace ParkingGame.Gameplay
{
	/// <summary>
	/// Runs a level in the game scene: loads its file, elements and vehicle, keeps the clock, hands
	/// crashes and running out of time to CrashHandling, ends the level with a result, and saves the
	/// score and unlocks the next level.
	/// </summary>
	public class GameManager : MonoBehaviour
	{
		#region Fields

		/// <summary>
		/// m/s to km/h.
		/// </summary>
		public float unitToKm = 3.6f;

		public float endGameAnimationTime = 2f;

		/// <summary>
		/// Driving speed (m/s, forward or back) at which the game starts.
		/// </summary>
		public float startVelocity = 0.1f;

		public float bulletTimeDuration = 1f;

		private readonly string levelsPath = "Levels/";
		private readonly string vehiclesPath = "Prefabs/Vehicles/";

		private LevelData levelData;
		private GameObject vehicleRoot;
		private GameState gameState;
		private float timeLimit;
		private bool timeUp;

		#endregion

		#region Singleton

		private static GameManager instance;

		public static GameManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(GameManager)) as GameManager;
				}
				return instance;
			}
		}

		public static event Action InstanceInit;

		#endregion

		#region Events

		public event Action LevelPreload;
		public event Action LevelLoaded;
		public event Action VehicleLoaded;
		public event Action GameStarted;
		public event Action GameFinished;
		public event Action GameRestart;
		public event Action LevelDataReloaded;
		public event Action TimeUp;
		public event Action EndGameAnimationStarted;
		public event Action<GameState> GameStateChanged;

		private static void Raise(Action action)
		{
			if (action != null)
			{
				action();
			}
		}

		#endregion

		#region Properties

		public GameState GameState
		{
			get { return gameState; }
			private set
			{
				gameState = value;

				if (GameStateChanged != null)
				{
					GameStateChanged(value);
				}
			}
		}

		public GameResult GameResult { get; private set; }

		/// <summary>
		/// True from the start of play until the end animation, also while a crash is handled.
		/// </summary>
		public bool IsGameStarted
		{
			get { return GameState == GameState.Playing || GameState == GameState.CheckingContinue; }
		}

		public bool IsPaused { get; private set; }
		public bool IsLevelLoaded { get; private set; }

		/// <summary>
		/// Only a count-down level has a limit; the Baby difficulty's negative target time has none.
		/// </summary>
		public bool IsInfiniteTime
		{
			get
			{
				return GameConfigDataManager.Instance.Config.TimeSettings.TimeFlow != TimeFlow.Decrease
					|| CurrentLevelSettings == null || CurrentLevelSettings.TargetTime < 0f;
			}
		}

		public bool NextUnlocked
		{
			get { return LevelIndex + 1 < CurrentModeScoreData.Count && CurrentModeScoreData[LevelIndex + 1].LevelState != LevelState.Locked; }
		}

		/// <summary>
		/// Set by the rewind as well.
		/// </summary>
		public float ElapsedTime { get; set; }

		/// <summary>
		/// Seconds added for hitting obstacles.
		/// </summary>
		public float PenaltyTime { get; private set; }

		public float TimeLeft
		{
			get { return Mathf.Max(0f, timeLimit - ElapsedTime - PenaltyTime); }
		}

		/// <summary>
		/// The level's target time for the difficulty, with the more-time purchase.
		/// </summary>
		public float BestTime { get; private set; }

		/// <summary>
		/// The target time as the level file gives it.
		/// </summary>
		public float BestTimeDefault { get; private set; }

		/// <summary>
		/// The target time for the difficulty, without the purchase.
		/// </summary>
		public float TimeLimitDefault { get; private set; }

		public int LevelIndex { get; private set; }
		public LevelSettings CurrentLevelSettings { get; private set; }

		public Vehicle Vehicle { get; private set; }

		/// <summary>
		/// Null, not empty, when the vehicle has no trailers.
		/// </summary>
		public Trailer[] Trailers { get; private set; }

		public Trailer Trailer
		{
			get { return Trailers != null ? Trailers[0] : null; }
		}

		public VehicleSize VehicleSize { get; private set; }
		public GameFinishMonitor FinishMonitor { get; private set; }
		public IScore Score { get; private set; }
		public List<LevelScoreData> CurrentModeScoreData { get; private set; }

		public LevelScoreData CurrentScoreData
		{
			get { return LevelIndex >= 0 && LevelIndex < CurrentModeScoreData.Count ? CurrentModeScoreData[LevelIndex] : null; }
		}

		#endregion

		#region Unity API

		private void Awake()
		{
			instance = this;
			CurrentModeScoreData = new List<LevelScoreData>();
			Raise(InstanceInit);
		}

		private void Start()
		{
			CrashHandling.Instance.ShouldGameEnd += HandleShouldGameEnd;
			LoadLevel();
		}

		private void OnDestroy()
		{
			if (CrashHandling.Instance != null)
			{
				CrashHandling.Instance.ShouldGameEnd -= HandleShouldGameEnd;
			}

			// The scene that follows must not start frozen by a pause held here.
			Time.timeScale = 1f;
		}

		private void Update()
		{
			if (GameState == GameState.WaitingForPlayer && !IsPaused && Vehicle != null && Mathf.Abs(Vehicle.DrivingDirection) > startVelocity)
			{
				StartGame();
			}

			if (IsGameStarted && !IsPaused)
			{
				ElapsedTime += Time.deltaTime;

				if (GameState == GameState.Playing && !timeUp && !IsInfiniteTime && TimeLeft <= 0f)
				{
					HandleTimeUp();
				}
			}
		}

		#endregion

		#region Level

		/// <summary>
		/// Loads the level GameSettings selects. The level already loaded is restarted: its elements
		/// are reset instead of built again.
		/// </summary>
		public void LoadLevel()
		{
			StopAllCoroutines();
			StartCoroutine(LoadLevelRoutine());
		}

		private IEnumerator LoadLevelRoutine()
		{
			global::Settings.GameSettings gameSettings = global::Settings.GameSettings.Instance;
			global::Settings.LevelSettings settings = gameSettings.levelSettings;
			// A level name the mode lacks (one kept from another mode, or none) starts the mode's first level.
			string[] modeLevels = LevelDataManager.Instance.GetLevelList(settings.GameMode);
			if (Array.IndexOf(modeLevels, settings.LevelName) < 0 && modeLevels.Length > 0)
			{
				settings.LevelName = modeLevels[0];
			}
			bool restart = levelData != null && settings.GameMode == gameSettings.loadedLevelSettings.GameMode
				&& settings.LevelName == gameSettings.loadedLevelSettings.LevelName;
			gameSettings.loadedLevelSettings = new global::Settings.LevelSettings(settings);

			IsLevelLoaded = false;
			GameState = restart ? GameState.RestartingLevel : GameState.LoadingLevel;
			// Raised while the old vehicle is still there: an intro stopped now sets the camera on it.
			Raise(LevelPreload);

			// Elements built now wait for VehicleLoaded instead of sizing themselves to the old vehicle.
			Destroy(vehicleRoot);
			Vehicle = null;
			Trailers = null;

			if (restart)
			{
				Raise(GameRestart);

				foreach (LevelElement element in LevelElementManager.Instance.Elements)
				{
					element.ResetTransformToDefault();
					element.ResetObjectState();
				}
			}
			else
			{
				LevelElementManager.Instance.ClearElements();
				TextAsset levelFile = Resources.Load(levelsPath + settings.GameMode + "/" + settings.LevelName) as TextAsset;
				levelData = Serializer.DeserializeXML<LevelData>(levelFile.bytes);

				foreach (LevelElementSerializable elementData in levelData.Elements)
				{
					GameObject elementObject = (GameObject)Instantiate(Resources.Load(elementData.ElementPath));
					LevelElement element = elementObject.GetComponent<LevelElement>();
					element.elementPath = elementData.ElementPath;
					element.ElementSerializable = elementData;
				}
			}

			SetPaused(false, false);

			CurrentLevelSettings = LevelSettingsModifierManager.Instance.ModifySettings(levelData.LevelSettings, settings.GameDifficulty);
			BestTimeDefault = levelData.LevelSettings.TargetTime;
			BestTime = Mathf.Abs(CurrentLevelSettings.TargetTime);
			TimeLimitDefault = (float)CurrentLevelSettings.LevelParameters[LevelSettingsParameters.DefaultTimeLimit.ToString()];

			LevelIndex = Array.IndexOf(LevelDataManager.Instance.GetLevelList(settings.GameMode), settings.LevelName);
			CurrentModeScoreData = LevelScoreDataManager.Instance.LoadModeScores(settings.GameMode, settings.GameDifficulty, settings.VehicleType);
			Score = CreateScore();

			if (!restart)
			{
				Raise(LevelDataReloaded);
			}

			// New elements get their Start (waypoints register there) before the vehicle comes.
			yield return null;

			LoadVehicle(settings.VehicleType);
			FinishMonitor = FindObjectOfType(typeof(GameFinishMonitor)) as GameFinishMonitor;

			// The vehicle gets its Start before it is announced (the plane hands itself to FlightManager there).
			yield return null;

			ElapsedTime = 0f;
			PenaltyTime = 0f;
			timeLimit = BestTime;
			timeUp = false;

			Raise(VehicleLoaded);
			IsLevelLoaded = true;
			GameState = GameState.WaitingForPlayer;
			Raise(LevelLoaded);
		}

		/// <summary>
		/// The prefab's root is measured at the origin before it moves to the start, so VehicleSize is
		/// in vehicle space. Vehicle and trailers are children of that root.
		/// </summary>
		private void LoadVehicle(VehicleType vehicleType)
		{
			vehicleRoot = (GameObject)Instantiate(Resources.Load(vehiclesPath + vehicleType), Vector3.zero, Quaternion.identity);
			Vehicle = vehicleRoot.GetComponentInChildren<Vehicle>();
			Trailer[] trailers = vehicleRoot.GetComponentsInChildren<Trailer>();
			Trailers = trailers.Length > 0 ? trailers : null;

			VehicleSize = new VehicleSize();
			VehicleSize.totalBounds = Util.CalculateObjectBounds(vehicleRoot);
			VehicleSize.cabBounds = Util.CalculateObjectBounds(Vehicle.gameObject);

			if (Trailers != null)
			{
				VehicleSize.trailersBounds = new Bounds[Trailers.Length];

				for (int i = 0; i < Trailers.Length; i++)
				{
					Trailers[i].index = i;
					VehicleSize.trailersBounds[i] = Util.CalculateObjectBounds(Trailers[i].gameObject);
				}
			}

			if (levelData.VehicleTransform != null)
			{
				vehicleRoot.transform.position = levelData.VehicleTransform.Position;
				vehicleRoot.transform.rotation = Quaternion.Euler(levelData.VehicleTransform.Rotation);
			}

			Vehicle.VehicleCollision += HandleVehicleCollision;
			// Recorded from its start place on, so a rewind puts it back where it was.
			Vehicle.gameObject.AddComponent<GameStateRecording.VehicleStateRecorder>();
		}

		/// <summary>
		/// Free drive is scored by what it finds; otherwise the scoring mode decides, and timed levels
		/// score against the limit when the clock counts down.
		/// </summary>
		private IScore CreateScore()
		{
			if (global::Settings.GameSettings.Instance.levelSettings.IsModeSandbox())
			{
				return new SearchScore();
			}

			switch (GameConfigDataManager.Instance.Config.ScoringMode)
			{
				case ScoringMode.Drift:
					return new DriftLevelScore();
				case ScoringMode.Comfort:
					return new ComfortScore();
			}

			if (GameConfigDataManager.Instance.Config.TimeSettings.TimeFlow == TimeFlow.Decrease)
			{
				return new ReverseTimeScore();
			}

			return new LevelScore();
		}

		/// <summary>
		/// The next level of the mode, else the first of the next mode in the game's mode order (the
		/// mode is changed then); null after the last.
		/// </summary>
		public string GetNextLevelName(ref GameMode gameMode, int levelIndex)
		{
			string[] levels = LevelDataManager.Instance.GetLevelList(gameMode);

			if (levelIndex + 1 < levels.Length)
			{
				return levels[levelIndex + 1];
			}

			GameMode[] modeOrder = GameConfigDataManager.Instance.Config.GameModeOrder;
			int modeIndex = Array.IndexOf(modeOrder, gameMode);

			if (modeIndex >= 0 && modeIndex + 1 < modeOrder.Length && LevelDataManager.Instance.GetLevelList(modeOrder[modeIndex + 1]).Length > 0)
			{
				gameMode = modeOrder[modeIndex + 1];
				return LevelDataManager.Instance.GetLevelList(gameMode)[0];
			}

			return null;
		}

		#endregion

		#region Game

		/// <summary>
		/// Play and the clock start when the vehicle first drives, or when called (the plane starts
		/// it itself).
		/// </summary>
		public void StartGame()
		{
			if (GameState == GameState.WaitingForPlayer)
			{
				GameState = GameState.Playing;
				Raise(GameStarted);
			}
		}

		public void IncreaseTimeLimit(float time)
		{
			timeLimit += time;
		}

		/// <summary>
		/// Hitting an obstacle costs its penalty time; anything else is a crash for CrashHandling.
		/// </summary>
		private void HandleVehicleCollision(Collision collision)
		{
			Obstacle obstacle = collision.gameObject.GetComponentInParent<Obstacle>();

			if (obstacle != null)
			{
				PenaltyTime += obstacle.collisionPenalty;
				obstacle.ReactToCollision(collision);
			}
			else if (GameState == GameState.Playing)
			{
				GameState = GameState.CheckingContinue;
				CrashHandling.Instance.HandleCrash(CrashHandling.CrashContext.RegularCrash);
				ResumeUnlessHandling();
			}
		}

		/// <summary>
		/// Once per run; a level that runs on after it has no limit left.
		/// </summary>
		private void HandleTimeUp()
		{
			timeUp = true;
			Raise(TimeUp);

			// A handler may have ended the level already (drift levels fail at once).
			if (GameState == GameState.Playing)
			{
				GameState = GameState.CheckingContinue;
				CrashHandling.Instance.HandleContinue();
				ResumeUnlessHandling();
			}
		}

		/// <summary>
		/// A crash absorbed at once (second chance, invulnerability) raises no result: play goes on.
		/// </summary>
		private void ResumeUnlessHandling()
		{
			if (GameState == GameState.CheckingContinue && !CrashHandling.Instance.IsHandlingCrash)
			{
				GameState = GameState.Playing;
			}
		}

		/// <summary>
		/// When time is up in a level with points of interest, visiting any of them finishes it.
		/// </summary>
		private void HandleShouldGameEnd(CrashHandling.CrashHandlingResult result)
		{
			if (result == CrashHandling.CrashHandlingResult.ContinueGame && GameState == GameState.CheckingContinue)
			{
				GameState = GameState.Playing;
			}
			else if (result == CrashHandling.CrashHandlingResult.EndGame)
			{
				if (timeUp && PointsOfInterestManager.Instance != null && PointsOfInterestManager.Instance.POIAvalable)
				{
					PointsOfInterestManager.Instance.HandleShouldGameEnd();
				}
				else
				{
					PlayEndGameAnimation(GameResult.Failed);
				}
			}
		}

		/// <summary>
		/// Ends a running game with the result: the vehicle stops, EndGameAnimationStarted is raised
		/// and endGameAnimationTime later (after a story level's end story) the level finishes. Later calls are ignored.
		/// </summary>
		public void PlayEndGameAnimation(GameResult result = GameResult.Success)
		{
			if (!IsGameStarted)
			{
				return;
			}

			GameResult = result;
			GameState = GameState.EndGameAnimation;
			Vehicle.StopEngine();
			Raise(EndGameAnimationStarted);
			StartCoroutine(FinishAfterAnimation());
		}

		private IEnumerator FinishAfterAnimation()
		{
			yield return new WaitForSeconds(endGameAnimationTime);

			// A story level first tells its end, or shows the fail background, until DialogFinished.
			ParkingGame.Story.StoryManager story = ParkingGame.Story.StoryManager.Instance;

			if (story != null && story.HasEndStory)
			{
				bool told = false;
				Action finished = () => told = true;
				story.DialogFinished += finished;
				GameState = GameState.EndGameStory;

				if (GameResult == GameResult.Success)
				{
					story.PlayDialog(ParkingGame.Story.StoryManager.DialogType.End);
				}
				else
				{
					story.PlayLvlFailedAnimation();
				}

				while (!told)
				{
					yield return null;
				}

				story.DialogFinished -= finished;
			}

			FinishGame();
		}

		/// <summary>
		/// A success keeps the best score, stars and time of the level and unlocks the next one, all
		/// saved before GameFinished.
		/// </summary>
		private void FinishGame()
		{
			Score.CalculatePoints();
			LevelScoreData scoreData = CurrentScoreData;

			if (GameResult == GameResult.Success && scoreData != null)
			{
				Score.isFirst = scoreData.TimeBest <= 0f;
				Score.isHighscore = Score.finalScore > scoreData.ScoreBest;
				scoreData.ScoreBest = Mathf.Max(scoreData.ScoreBest, Score.finalScore);
				scoreData.StarCount = Mathf.Max(scoreData.StarCount, Score.StarCount);

				if (Score.isFirst || Score.ScoredTime < scoreData.TimeBest)
				{
					scoreData.TimeBest = Score.ScoredTime;
				}

				global::Settings.LevelSettings loaded = global::Settings.GameSettings.Instance.loadedLevelSettings;
				LevelScoreDataManager.Instance.SaveModeScores(CurrentModeScoreData, loaded.GameMode, loaded.GameDifficulty, loaded.VehicleType);
				LevelScoreDataManager.Instance.UnlockLevel(loaded.GameMode, loaded.GameDifficulty, loaded.VehicleType, LevelIndex + 1);
				CurrentModeScoreData = LevelScoreDataManager.Instance.LoadModeScores(loaded.GameMode, loaded.GameDifficulty, loaded.VehicleType);
			}

			GameState = GameState.EndGameScreen;
			Raise(GameFinished);
		}

		#endregion

		#region Pause

		/// <summary>
		/// True pauses. False toggles: it resumes a paused level, and pauses a running one, as
		/// StoryManager uses it around its start dialog.
		/// </summary>
		public void PauseLevel(bool pause)
		{
			SetPaused(pause || !IsPaused, false);
		}

		/// <summary>
		/// Pauses with the sound cut at once instead of faded (the app going to the background).
		/// </summary>
		public void PauseLevelImmediate()
		{
			SetPaused(true, true);
		}

		/// <summary>
		/// Resumes in slow motion, back to full speed over bulletTimeDuration of real time.
		/// </summary>
		public void UnpauseBulletTime()
		{
			SetPaused(false, false);
			StartCoroutine(BulletTime());
		}

		private IEnumerator BulletTime()
		{
			float startTime = Time.realtimeSinceStartup;

			while (!IsPaused && Time.realtimeSinceStartup < startTime + bulletTimeDuration)
			{
				Time.timeScale = Mathf.Lerp(0.1f, 1f, (Time.realtimeSinceStartup - startTime) / bulletTimeDuration);
				yield return null;
			}

			if (!IsPaused)
			{
				Time.timeScale = 1f;
			}
		}

		private void SetPaused(bool pause, bool immediate)
		{
			IsPaused = pause;
			Time.timeScale = pause ? 0f : 1f;

			if (immediate)
			{
				AudioManager.Instance.PauseImmediate();
			}
			else
			{
				AudioManager.Instance.Pause = pause;
			}
		}

		#endregion
	}
}
