/*
 * Runs the end-of-level results screen. Start subscribes to game-manager and world-rank events,
 * except in async multiplayer. On GameFinished it opens the end menus and starts EndGameAnimation
 * once. That coroutine sets up the panels, pauses the level, counts text values up in real time,
 * then shows either the fail sign or the star or medal animation. Restart and level load stop
 * every coroutine, clear the playing flag and save the level's star count. ShowMedal and
 * AnimateMedal compare that saved count with the new one to decide what appears at once and what
 * animates.
 */
using UnityEngine;
using System;
using System.Collections;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.Scoring;

//---------------------------------------------------------------------------------------------------

public class EndScreen : MonoBehaviour 
{
	#region Variables
	/// <summary>
	/// Length in seconds of every count-up text animation. Because the field is readonly, Unity
	/// does not serialize it, so it cannot be changed in the Inspector.
	/// </summary>
	public readonly float textAnimationTime = 1.2f;

	/// <summary>
	/// Three star objects set in the Inspector, used when no StarsVisualization is assigned.
	/// </summary>
	[Serializable]
	public class Stars
	{
		public GameObject star1;
		public GameObject star2;
		public GameObject star3;
	}

	/// <summary>
	/// Turns the current value into display text; AnimateText calls it every frame and once more
	/// with the exact target.
	/// </summary>
	public delegate string FormatValueToString(float value);
	
	public exSpriteFont timeFont;
	public exSpriteFont timeScoreFont;
	public exSpriteFont targetTime;
	public exSpriteFont personalBest;
	public exSpriteFont worldRank;
	public exSpriteFont levelName;
	public GameObject particleEmiter;
	public exSpriteFont poiResult;
	public Stars stars;
	public StarsVisualization starsVisualization;
	public exSprite failSign;
	public GameObject buttonsSuccess;
	public GameObject buttonsFailure;
	public GameObject elementsSuccess;
	public GameObject elementsFailure;

	/// <summary>
	/// Scale-in duration for stars animated through SetStarState.
	/// </summary>
	private float enableObjectDefaultTime = 0.75f;
	/// <summary>
	/// Star count saved at level load or restart, before this run's result. Comparing it with the
	/// new count decides which medals or stars appear at once and which animate.
	/// </summary>
	private int starCountSave = 0;
	private ObserverCollider observerCollider;
	/// <summary>
	/// Number of star sounds played in this run. SetStarState plays sound Star1 plus this count,
	/// then increments it, and HandleGameFinished resets it.
	/// </summary>
	private int starsPlayed = 0;
	/// <summary>
	/// Stops a second GameFinished from starting another EndGameAnimation while one is running.
	/// </summary>
	private bool isEndAnimationPlaying;
	/// <summary>
	/// Colour of the fail sign captured in Start; AnimateFail fades from transparent back to it.
	/// </summary>
	private Color failSignStartColor;
	#endregion
	
	//---------------------------------------------------------------------------------------------------
	#region Properties
	private static EndScreen instance;
	/// <summary>
	/// The first access searches the scene and caches the result; if no EndScreen exists, it
	/// returns null and searches again on the next access.
	/// </summary>
	public static EndScreen Instance { 
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(EndScreen)) as EndScreen;
			}
			return instance;
		}
	}
	#endregion

	
	//---------------------------------------------------------------------------------------------------
	
	private void Start() {
		// In async multiplayer nothing is subscribed and observerCollider stays null.
		if (Settings.GameSettings.Instance.levelSettings
			.GameplayType != GameplayType.AsyncMultiplayer) {
			observerCollider = GetComponent<ObserverCollider>();
			GameManager.Instance.GameFinished += HandleGameFinished;
			GameManager.Instance.GameRestart += HandleGameRestart;
			GameManager.Instance.LevelLoaded += HandleLevelLoaded;
			PluginManager.GetWorldRankSucesfullEvent += HandlePluginManagerGetWorldRankSucesfullEvent;
			PluginManager.GetWorldRankFailEvent += HandleWorldRankFailed;
			
			if (failSign!=null) {
				failSignStartColor = failSign.color;
			}
		}
	}
	
	private void OnDestroy() {
		// The manager is checked before unsubscribing. The plugin events are reached through the
		// type name and are removed either way; removing a handler that was never added does
		// nothing.
		if(GameManager.Instance!=null) {
			GameManager.Instance.GameFinished -= HandleGameFinished;
			GameManager.Instance.GameRestart -= HandleGameRestart;
			GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
		}
		PluginManager.GetWorldRankSucesfullEvent -= HandlePluginManagerGetWorldRankSucesfullEvent;
		PluginManager.GetWorldRankFailEvent -= HandleWorldRankFailed;
	}
	
	//---------------------------------------------------------------------------------------------------
	#region Event Functions
	private void HandlePluginManagerGetWorldRankSucesfullEvent(String value) {
		// For example "523" is shown as is, "250000" becomes "100k+", and a string that does not
		// parse falls through to the failure text "N/A".
		int rank;
		if ( int.TryParse(value, out rank) )
		{
			if ( rank < 100000 )
			{
				if(worldRank!=null) {
					worldRank.text = value;
				}
			}
			else if(worldRank!=null)
			{
				worldRank.text = "100k+";
			}
		}
		else
		{
			HandleWorldRankFailed();
		}
	}
	

	private void HandleWorldRankFailed() {
		if(worldRank != null) {
			worldRank.text = "N/A";
		}
	}
	
	/// <summary>
	/// The first touch after a finish removes this handler and stops the high-score wait. That
	/// coroutine was started by name, which the string form of StopCoroutine needs.
	/// </summary>
	private void HandleObserverColliderTouchUp(ObserverTouch touch) {
		observerCollider.TouchUp -= HandleObserverColliderTouchUp;
		StopCoroutine("WaitAndDisableHighScore");
	}
	
	private void HandleGameFinished() {
		// Subscribed on every finish; restart and level load remove it again.
		observerCollider.TouchUp += HandleObserverColliderTouchUp;
		starsPlayed = 0;
		MenuManager.Instance.OpenMenu("BackgroundMenu", false);
		MenuManager.Instance.OpenMenu("EndGameMenu", false);
		// The menus above open even if an animation is already running; only the animation is
		// guarded.
		if(!isEndAnimationPlaying) {
			isEndAnimationPlaying = true;
			StartCoroutine(EndGameAnimation());
		}
	}
	
	private void HandleLevelLoaded() {
		observerCollider.TouchUp -= HandleObserverColliderTouchUp;
		// Stopping every coroutine can cut EndGameAnimation short before it clears its flag, so
		// the flag is reset here or the next finish would not animate.
		StopAllCoroutines();
		isEndAnimationPlaying = false;
		// Saved before the new run so the end screen can tell which stars are new.
		starCountSave = GameManager.Instance.CurrentScoreData.StarCount;
	}
	
	private void HandleGameRestart() {
		observerCollider.TouchUp -= HandleObserverColliderTouchUp;
		StopAllCoroutines();
		isEndAnimationPlaying = false;
		// Same reset as on level load, for a restart of the current level.
		starCountSave = GameManager.Instance.CurrentScoreData.StarCount;
	}
	#endregion
	
	//---------------------------------------------------------------------------------------------------
	#region Animations
	private IEnumerator EndGameAnimation() {
		
		var mode = Settings.GameSettings.Instance.levelSettings.GameMode;
		// A success with no next level name also opens the congratulations menu.
		if(GameManager.Instance.GameResult == GameResult.Success 
		   && string.IsNullOrEmpty(GameManager.Instance
		                               .GetNextLevelName(ref mode, 
		                                                 GameManager.Instance.LevelIndex))) {
			MenuManager.Instance.OpenMenu("CongratulationsMenu");
		}
		SetButtonPanel();
		SetResultElements();
		HideObjects();
		SetLevelName();
		// The count-up text below uses realtimeSinceStartup, so it still advances while the level
		// is paused.
		GameManager.Instance.PauseLevel(true);
		// Cleared so values from an earlier run do not show before the count-up starts.
		timeFont.text = timeScoreFont.text = personalBest.text = targetTime.text = string.Empty;
		worldRank.text = "N/A";
		
		if(GameManager.Instance.GameResult == GameResult.Success) {
			// Only a success asks for a world rank. The answer arrives through the rank events and
			// replaces "N/A".
			PluginManager.GetWorldRank(LeaderboardManager.Instance.GetCurrentLeaderboardID());
		}
		
		// The count-up target for the time text, not its starting value.
		float timeFrom = GameManager.Instance.Score.ScoredTime;
		
		// These two count-ups run alongside the rest and are not waited for.
		StartCoroutine (AnimateText ( 0, GameManager.Instance.BestTime, targetTime, TextUtils.TimeFormater, textAnimationTime));
		// The visited value is cut to an integer while counting, so 3.6 of 5 shows as "3 / 5".
		StartCoroutine (AnimateText ( 0, (float)PointsOfInterestManager.Instance.visitedPoints, poiResult, (value)=>((int)value)+" / "+PointsOfInterestManager.Instance.pointsCount, textAnimationTime) );

		if(GameManager.Instance.GameResult == GameResult.Failed) {
			// Failure waits for the audio pause fade, then plays the fail sign.
			yield return StartCoroutine(Util.WaitForSecondsRealTime(AudioManager.Instance.pauseFadeTime));
			yield return StartCoroutine (AnimateFail());
		} else { // SUCCESS
			LevelScoreData currentLevelScoreDateBeforeRecalc = GameManager.Instance.CurrentScoreData;
			if(currentLevelScoreDateBeforeRecalc != null)
			{
				// A best time of zero or less counts as no record and shows "N/A".
				if(currentLevelScoreDateBeforeRecalc.TimeBest > 0 ) {
					StartCoroutine(AnimateText(0, currentLevelScoreDateBeforeRecalc.TimeBest, personalBest, TextUtils.TimeFormater, textAnimationTime));
				} else {
					personalBest.text = "N/A";
				}
			}
			
			if( starsVisualization!=null) {
				// Shows medals or stars already earned at once, before AnimateMedal adds the new
				// ones.
				ShowMedal();
			}
			
			// Waits for the time count-up before the success animation starts.
			yield return StartCoroutine(AnimateText (0, timeFrom, timeFont, TextUtils.TimeFormater , textAnimationTime));
		}
		
		if(GameManager.Instance.GameResult == GameResult.Success) {
			yield return StartCoroutine(AnimateSuccess());
		}
		
		// Finish sounds play only in the three-star mode, on failure as well as on success.
		if(starsVisualization==null) {
			HandleFinishSounds();
		}
		// Cleared so the next GameFinished can run the animation again.
		isEndAnimationPlaying = false;
	}
	
	/// <summary>
	/// The star or medal animation is started by name and runs beside the score count-up; only the
	/// score count-up is waited for.
	/// </summary>
	private IEnumerator AnimateSuccess() {
		if (starsVisualization == null) {
			StartCoroutine("AnimateStars");
		} else {
			StartCoroutine("AnimateMedal");
		}
		
		int score = GameManager.Instance.Score.finalScore;
		yield return StartCoroutine(AnimateText(0, score, timeScoreFont, TextUtils.IntFormater, textAnimationTime));
	}
	
	private IEnumerator AnimateFail() {
		
		// The sign starts at three times its size and fully transparent, then shrinks to normal
		// size while fading in over 0.5 seconds. The fail sound plays after the fade.
		failSign.transform.localScale = Vector3.one * 3f;
		
		Color color0 = failSignStartColor;
		Color color1 =  failSign.color;
		
		color1.a=0;
		failSign.color=color1;
		
		failSign.gameObject.SetActive(true);
		StartCoroutine(AnimationContainers.Animator.ScaleToRealTime(failSign.transform,Vector3.one, 0.5f, Ease.EaseInExpo));

		yield return StartCoroutine(AnimationContainers.Animator.LerpMeshColorRealTime(failSign, color0, 0.5f));
		AudioManager.Instance.Play(Sound.Fail);
	}
	
	/// <summary>
	/// Shows exactly one of the two result groups, chosen by the game result.
	/// </summary>
	private void SetResultElements() {
		if(GameManager.Instance.GameResult==GameResult.Success) {
			elementsFailure.SetActive(false);
			elementsSuccess.SetActive(true);
		} else {
			elementsFailure.SetActive(true);
			elementsSuccess.SetActive(false);
		}
	}
	
	private void SetButtonPanel() {
		// The button set follows NextUnlocked, not the game result.
		if (GameManager.Instance.NextUnlocked) {
			buttonsSuccess.SetActive (true);
			buttonsFailure.SetActive (false);			
		} else {
			buttonsSuccess.SetActive (false);
			buttonsFailure.SetActive (true);			
		}
	}
	
	private void SetLevelName() {
		int index;
		// For example "level7" and "level07" both give "MISSION 7". A name that does not parse
		// after removing "level" is shown as it is; the match is case-sensitive.
		if (Int32.TryParse(Settings.GameSettings.Instance.levelSettings
			.LevelName.Replace("level", string.Empty), out index) ) {
			levelName.text = "MISSION " + index;
		} else {
			levelName.text = Settings.GameSettings.Instance.levelSettings.LevelName;
		}
	}
	
	private void HandleFinishSounds() {
		// A new high score that is not the first plays the high-score sound and particles. A first
		// high score plays the sound only with all stars. Any non-zero final score also plays the
		// low-score sound, so both can play.
		if ( GameManager.Instance.Score.isHighscore && 
			   !GameManager.Instance.Score.isFirst ) 
		{
			AudioManager.Instance.Play(Sound.Highscore);
			if(particleEmiter!=null) {
				particleEmiter.SetActive(true);
			}
			AnimateHighScore();
		}
		else if (GameManager.Instance.Score.isHighscore && 
			GameManager.Instance.Score.isFirst && 
			GameManager.Instance.Score.AllStars ) 
		{
			AudioManager.Instance.Play(Sound.Highscore);
		}
		
		if (GameManager.Instance.Score.finalScore != 0) {
			AudioManager.Instance.Play(Sound.Lowscore);
		}
		
		// Plays the sound three steps after Star1 once all three star sounds have played.
		if (starsPlayed == 3) {
			AudioManager.Instance.Play((Sound)(Sound.Star1 + starsPlayed));
		}
	}
	
	private IEnumerator AnimateStars() {
		// Stars play one after another, each waited for; zero shows none and more than three show
		// three.
		int stars = GameManager.Instance.Score.StarCount; // до 3
		
		if (stars > 0) {
			yield return StartCoroutine( SetStarState (true, this.stars.star1) );
		}
		if (stars > 1) {
			yield return StartCoroutine (SetStarState (true, this.stars.star2));
		}
		if (stars > 2) {
			yield return StartCoroutine (SetStarState (true, this.stars.star3));
		}
	}
	
	/// <summary>
	/// Plays only when this run beats the saved count. With medals, each medal up to the new count
	/// that is not already active is shown, played and waited for. For example, saved 1 and now 3:
	/// ShowMedal already activated medal 0, so medals 1 and 2 animate. Without medals, only the
	/// star matching the new count animates.
	/// </summary>
	private IEnumerator AnimateMedal() {
		int stars = GameManager.Instance.Score.StarCount;
		
		if(starsVisualization.medals.Length > 0) {
			if (starCountSave < stars) {
				if(stars > 0 && !starsVisualization.medals[0].isActiveAndEnabled) {
					AudioManager.Instance.Play(Sound.Highscore);
					starsVisualization.medals[0].gameObject.SetActive(true);
					starsVisualization.medals[0].Play();
					yield return StartCoroutine(Util.WaitForSecondsRealTime(starsVisualization.medals[0].animationTime));
				}
				if(stars > 1 && !starsVisualization.medals[1].isActiveAndEnabled) {
					AudioManager.Instance.Play(Sound.Highscore);
					starsVisualization.medals[1].gameObject.SetActive(true);
					starsVisualization.medals[1].Play();
					yield return StartCoroutine(Util.WaitForSecondsRealTime(starsVisualization.medals[1].animationTime));
				}
				if(stars > 2 && !starsVisualization.medals[2].isActiveAndEnabled) {
					AudioManager.Instance.Play(Sound.Highscore);
					starsVisualization.medals[2].gameObject.SetActive(true);
					starsVisualization.medals[2].Play();
					yield return StartCoroutine(Util.WaitForSecondsRealTime(starsVisualization.medals[2].animationTime));
				}
			}
		} else {
			if (starCountSave < stars) {
				AudioManager.Instance.Play(Sound.Highscore);
				if (stars == 1) {
					yield return StartCoroutine( SetStarState (true, this.stars.star1) );
				}
				if (stars == 2) {
					yield return StartCoroutine (SetStarState (true, this.stars.star2));
				}
				if (stars == 3) {
					yield return StartCoroutine (SetStarState (true, this.stars.star3));
				}
			}
		}
	}
	
	/// <summary>
	/// With no improvement, everything for the current count is shown at once, medals on their last
	/// frame. With an improvement, medals show the saved count and stars show every star below the
	/// new count, leaving the rest to AnimateMedal. For example, saved 0 and now 2 with medals
	/// shows nothing here.
	/// </summary>
	private void ShowMedal() {
		int stars = GameManager.Instance.Score.StarCount; // 1,2,3
		if (starsVisualization.medals.Length > 0) {
			if ( starCountSave >= stars ) {
				if(stars == 1) {
					this.starsVisualization.medals[0].gameObject.SetActive(true);
					this.starsVisualization.medals[0].SetLastFrame();
				}
				if(stars == 2) {
					this.starsVisualization.medals[0].gameObject.SetActive(true);
					this.starsVisualization.medals[1].gameObject.SetActive(true);
					this.starsVisualization.medals[0].SetLastFrame();
					this.starsVisualization.medals[1].SetLastFrame();
				}
				if(stars == 3) {
					this.starsVisualization.medals[0].gameObject.SetActive(true);
					this.starsVisualization.medals[1].gameObject.SetActive(true);
					this.starsVisualization.medals[2].gameObject.SetActive(true);
					this.starsVisualization.medals[0].SetLastFrame();
					this.starsVisualization.medals[1].SetLastFrame();
					this.starsVisualization.medals[2].SetLastFrame();
				}
			}
			else 
			{
				if(starCountSave == 1) {
					this.starsVisualization.medals[0].gameObject.SetActive(true);
					this.starsVisualization.medals[0].SetLastFrame();
				}
				if(starCountSave == 2) {
					this.starsVisualization.medals[0].gameObject.SetActive(true);
					this.starsVisualization.medals[1].gameObject.SetActive(true);
					this.starsVisualization.medals[0].SetLastFrame();
					this.starsVisualization.medals[1].SetLastFrame();
				}
				if(starCountSave == 3) {
					this.starsVisualization.medals[0].gameObject.SetActive(true);
					this.starsVisualization.medals[1].gameObject.SetActive(true);
					this.starsVisualization.medals[2].gameObject.SetActive(true);
					this.starsVisualization.medals[0].SetLastFrame();
					this.starsVisualization.medals[1].SetLastFrame();
					this.starsVisualization.medals[2].SetLastFrame();
				}
			}
			
		} else {
			if ( starCountSave >= stars ) {
				if(stars == 1) {
					SetStarStateNow (true, this.stars.star1);                
				}
				if(stars == 2) {
					SetStarStateNow (true, this.stars.star1);                
					SetStarStateNow (true, this.stars.star2);
				}
				if(stars == 3) {
					SetStarStateNow (true, this.stars.star1);                
					SetStarStateNow (true, this.stars.star2);
					SetStarStateNow (true, this.stars.star3);
				}
			}
			else 
			{
				if(stars == 2) {
					SetStarStateNow (true, this.stars.star1);                
				}
				if(stars == 3) {
					SetStarStateNow (true, this.stars.star1);                
					SetStarStateNow (true, this.stars.star2);
				}
			}
		}
	}
	
	public IEnumerator AnimateText(float from, float to, exSpriteFont font, 
	                               FormatValueToString formater, float animationTime) {
		
		// Real time keeps the count-up unaffected by Time.timeScale.
		float startTime = Time.realtimeSinceStartup;
		float animationProgress = 0;
		float currentValue = from;
		
		while (animationProgress < animationTime) {
			// Each frame moves the shown value toward the target by the elapsed fraction, starting
			// from the last shown value, so the count eases out. Progress is updated after the
			// lerp, so the first frame does not move. For example, from 0 to 100 at half time, the
			// value covers half the distance that remains.
			currentValue = Mathf.Lerp(currentValue, to, animationProgress / animationTime);
			animationProgress = Time.realtimeSinceStartup - startTime;
			
			font.text = formater(currentValue);
			
			yield return 0;
		}
		
		// The loop ends on elapsed time, so the exact target is written last.
		font.text = formater(to);
	}
	
	private IEnumerator SetStarState (bool state, GameObject star) {
		
		exSpriteAnimation anima = star.GetComponent<exSpriteAnimation> ();
		
		if(anima!=null) {			
			// The star's animation frame index comes from the state.
			anima.SetFrame(anima.defaultAnimation.name, Util.BoolToInt(state));
		}
		
		if (state) {
			// The first star plays Star1, the second Star1 plus one, and so on.
			AudioManager.Instance.Play(Sound.Star1 + starsPlayed);
			starsPlayed++;
		};
		// Scales the star up from zero and waits until it is done.
		yield return StartCoroutine ( EnableObject (star, Vector3.zero, Vector3.one, enableObjectDefaultTime) );
	}
	
	private void SetStarStateNow (bool state, GameObject star) {
		// The state is not used; the star simply appears at full size.
		star.SetActive (true);
		star.transform.localScale = Vector3.one;
	}
	
	private void SetCommentState(GameObject comment) {
		// Starts a 0.5-second scale-in without waiting for it.
		this.StartCoroutine (EnableObject(comment, Vector3.zero, Vector3.one, 0.5f));
	}
	
	private void SetCommentState(GameObject comment, Vector3 startScale, Vector3 scale, float time) {
		this.StartCoroutine (
			this.EnableObject(comment, startScale, scale, time));
	}
	
	private void AnimateHighScore() {
		// Started by name so the touch handler can stop it by name.
		StartCoroutine ("WaitAndDisableHighScore");
	}
	
	private IEnumerator WaitAndDisableHighScore() {
		// Waits three seconds of scaled game time and does nothing more.
		yield return new WaitForSeconds (3);
	}
	
	private void HideObjects() {
		// Resets stars, particles and fail sign before each end animation; medals are not reset
		// here.
		stars.star1.SetActive (false);
		stars.star2.SetActive (false);
		stars.star3.SetActive (false);
		if(particleEmiter!=null) {
			particleEmiter.SetActive(false);
		}
		failSign.gameObject.SetActive(false);
	}
	
	private void EnableObjectDefault(GameObject gameObject) {
		StartCoroutine(EnableObject(gameObject,Vector3.zero, Vector3.one, enableObjectDefaultTime));
	}
	
	private IEnumerator EnableObject(GameObject gameObject, Vector3 startingScale, Vector3 targetScale, float time) {
		
		// Activates the object and sets its start scale before the scale animation runs.
		gameObject.SetActive (true);
		gameObject.transform.localScale = startingScale;
		
		yield return StartCoroutine (
			AnimateObject (gameObject.transform, targetScale, time) );
	}
	
	private IEnumerator AnimateObject(Transform transform, Vector3 targetScale, float time) {
		// Scales to the target with an elastic ease-out and finishes when the animation does.
		yield return StartCoroutine (
			AnimationContainers.Animator.ScaleToRealTime( transform, targetScale, time, Ease.EaseOutElastic) );
	}	
	#endregion
}
