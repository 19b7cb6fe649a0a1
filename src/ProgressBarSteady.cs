/*
 * Single-star time bar that is also reachable through a lazily found static Instance. The bar's
 * right half drains from full until TargetTime, and its left half drains from TargetTime to
 * BestTime. The star sits at the bar's right edge. It starts a flashing highlight when the target
 * is within starWarningTime, then fades the highlight and resets the star frame once the target
 * passes. LevelLoaded resets all of this per level and hides the object for infinite-time levels
 * or a negative target.
 */
using UnityEngine;
using System.Collections;
using ParkingGame.Gameplay;

public class ProgressBarSteady : MonoBehaviour {

	private static ProgressBarSteady instance;

	public Transform bar;
	public exSpriteAnimation star;
	private GameObjectAnimation starAnimation;
	public exSprite starHighlight;
	
	/// <summary>
	/// In the same units as TargetTime; compared with the time left before the target.
	/// </summary>
	public float starWarningTime = 4;
	
	private Vector3 scale = Vector3.one;
	
	private float targetTime;
	
	private Color transparent;
	private Color opaque;
	private bool isWarning;
	private bool isDisabling;
	
	public static ProgressBarSteady Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType(typeof(ProgressBarSteady)) as ProgressBarSteady;
			return instance;
		}
	}
	
	void Start ()
	{
		GameManager.Instance.LevelLoaded += LevelLoaded;
		
		// Both colors keep the highlight's starting RGB, with alpha 1 and 0, and the highlight
		// starts hidden.
		opaque = starHighlight.color;
		opaque.a = 1;
		transparent = opaque;
		transparent.a = 0;
		starHighlight.color = transparent;
		
		starAnimation = star.GetComponent<GameObjectAnimation>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		CalculateScale();
		
		AnimateBar();
		
		CheckStar();
	}
	
	void AnimateBar()
	{
		if(scale != bar.transform.localScale)
		{
			bar.transform.localScale = scale;
		}
	}
	
	void CalculateScale()
	{
		if(GameManager.Instance.IsGameStarted)
		{
			float percentCoverage = 0.5f;			
			float elapsed = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;

			float segmentTime;
			float segmentCurrentTime;
			float min;

			float starTime = targetTime;

			if (elapsed < starTime)
			{
				// Example: target 20, elapsed 10 gives 0.5 + 10/20*0.5 = 0.75. At elapsed 20 with
				// BestTime 60, the else branch gives 40/40*0.5 = 0.5, so the halves meet.
				segmentTime = starTime;
				segmentCurrentTime = starTime - elapsed;
				min = percentCoverage;
			}
			else
			{
				segmentTime = (GameManager.Instance.BestTime - starTime);
				segmentCurrentTime = (GameManager.Instance.BestTime - elapsed);
				min = 0f;
			}
			
			float axisScale = min + segmentCurrentTime / segmentTime * percentCoverage;
				
			scale.x = Mathf.Clamp01(axisScale);
		}
	}
	
	void CheckStar()
	{
		if(GameManager.Instance.IsGameStarted)
		{
			// Star timing uses BestTime minus TimeLeft, not the elapsed-plus-penalty sum used for
			// the bar.
			float elapsed = GameManager.Instance.BestTime - GameManager.Instance.TimeLeft;
			
			// isDisabling latches, so this runs once per level; StopAllCoroutines also ends a
			// running flash loop.
			if(elapsed >= targetTime && !isDisabling)
			{
				StopAllCoroutines();
				starAnimation.Stop();
				isWarning = false;
				StartCoroutine(StopHighlightSmooth());
				isDisabling = true;
			}
			else if(targetTime - elapsed < starWarningTime && !isWarning && !isDisabling)
			{
				isWarning = true;
				AnimateStarWarning();
			}
		}
	}
	
	IEnumerator StopHighlightSmooth()
	{
		yield return StartCoroutine(AnimationContainers.Animator.LerpExSpriteToColor(starHighlight, transparent, 0.25f));
		star.SetFrame(star.defaultAnimation.name, 0);
	}
	
	IEnumerator AnimateStartHighlight()
	{
		Color target = opaque;
		
		// Alternates opaque and transparent every 0.5 until isWarning is cleared, then leaves the
		// highlight hidden.
		while(isWarning)
		{
			yield return StartCoroutine(AnimationContainers.Animator.LerpExSpriteToColor(starHighlight, target, 0.5f));
			if(target == opaque)
			{
				target = transparent;
			}
			else
			{
				target = opaque;
			}
		}
		
		starHighlight.color = transparent;
		
		yield break;
	}

	void AnimateStarWarning ()
	{
		starAnimation.Play(starAnimation.animationTime*0.5f);
		
		StartCoroutine(AnimateStartHighlight());
	}
	
	private void LevelLoaded()
	{
		if(GameManager.Instance.IsInfiniteTime)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}
		
		if(GameManager.Instance.CurrentLevelSettings != null)
		{
			// Clears any warning or fade coroutines from the previous level before resetting the
			// star.
			StopAllCoroutines();
			starAnimation.Stop();
			// Moves the star animation to half its time; animationTime itself stays unchanged.
			starAnimation.SetAnimationTime(starAnimation.animationTime * 0.5f);
			star.SetFrame(star.defaultAnimation.name, 1);
			starHighlight.color = transparent;
			
			targetTime = GameManager.Instance.CurrentLevelSettings.TargetTime;
			
			// A negative target time hides the bar even on timed levels.
			if(targetTime < 0f)
			{
				gameObject.SetActive(false);
			}
			
			scale.x = 1f;
			
			bar.transform.localScale = Vector3.one;
			
			isWarning = false;
			
			isDisabling = false;
			
			PlaceStar();
		}
	}

	private void PlaceStar()
	{
		Vector3 starPos = star.transform.position;
		Vector3 barPos = bar.transform.position;
		// Places the star at the bar's x plus half its renderer's world width, e.g. bar at 0 with
		// width 4 puts the star at 2.
		starPos.x = barPos.x + bar.GetComponent<Renderer>().bounds.extents.x;
		star.transform.position = starPos;
	}
}
