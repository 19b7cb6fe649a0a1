/*
 * Draws a bar that shrinks with elapsed plus penalty time, split into segments at star time
 * thresholds. LevelLoaded sets a single threshold from TargetTime, resets the stars and fills the
 * bar. Each frame CalculateScale computes the width and AnimateBar applies it. CheckStars then
 * animates a star and advances starIndex once a threshold is passed, so later frames use the next
 * segment.
 */
using UnityEngine;
using System.Collections;
using ParkingGame.Gameplay;

public class ProgressBar : MonoBehaviour {

	public Transform bar;
	public exSpriteAnimation[] stars;
	
	private Vector3 scale = Vector3.one;
	private float[] timeThresholds;
	private int starIndex;
	
	private float elapsed;
	private float segmentTime;
	private float segmentCurrentTime;
	private float min;
		
	private void Start ()
	{
		GameManager.Instance.LevelLoaded += LevelLoaded;
	}
		
	// Update is called once per frame
	private void Update () 
	{	
		CalculateScale();
		
		AnimateBar();
		
		CheckStars();
	}
	
	private void AnimateBar()
	{
		if(scale != bar.transform.localScale)
		{
			bar.transform.localScale = scale;
		}
	}
	
	private void CalculateScale()
	{
		if(GameManager.Instance.IsGameStarted && timeThresholds != null)
		{
			// Each threshold segment spans a third of the bar; the final segment up to BestTime
			// gets what remains.
			float percentCoverage = 0.333f;
			
			elapsed = GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime;
			
			if(starIndex < timeThresholds.Length)
			{		
				segmentTime = timeThresholds[starIndex];
				
				if(starIndex > 0)
				{
					segmentTime -= timeThresholds[starIndex-1];
				}
				
				segmentCurrentTime = timeThresholds[starIndex] - elapsed;
				
				// Example: threshold 30, starIndex 0, elapsed 15 gives min 0.667 and width 0.667 +
				// 15/30*0.333 ≈ 0.83.
				min = 1f - (starIndex+1) * percentCoverage;	
			}
			else
			{
				segmentTime = GameManager.Instance.BestTime - timeThresholds[timeThresholds.Length-1];
				
				segmentCurrentTime = GameManager.Instance.BestTime - elapsed;
				
				min = 0f;
				
				// With one threshold the last segment covers 0.667. With BestTime 90 and elapsed
				// 60 the width is 30/60*0.667 ≈ 0.33. At elapsed 30 both branches give 0.667, so
				// the bar is continuous.
				percentCoverage = 1f - percentCoverage * timeThresholds.Length;
			}
			
			float axisScale = min + segmentCurrentTime / segmentTime * percentCoverage;
				
			scale.x = Mathf.Clamp01(axisScale);
		}
	}
	
	private void CheckStars()
	{
		// At most one star advances per frame.
		if(GameManager.Instance.IsGameStarted && timeThresholds != null && starIndex < timeThresholds.Length && GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime >= timeThresholds[starIndex])
		{
			StartCoroutine(AnimateStar(starIndex));
			starIndex++;
		}
	}
	
	IEnumerator AnimateStar(int starIndex)
	{
		// The star is scaled to 1.2 over 0.25, then plays its default animation and returns to
		// normal size.
		yield return StartCoroutine(AnimationContainers.Animator.ScaleToRealTime(stars[starIndex].transform, Vector3.one * 1.2f, 0.25f));
		stars[starIndex].PlayDefault();
		stars[starIndex].transform.localScale = Vector3.one;
	}
	
	private void LevelLoaded()
	{
		if(GameManager.Instance.CurrentLevelSettings != null)
		{
			timeThresholds = new float[]{GameManager.Instance.CurrentLevelSettings.TargetTime};
			
			foreach(exSpriteAnimation star in stars)
			{ 
				// Frame 0 of each star's default animation is the reset look.
				star.SetFrame(star.defaultAnimation.name, 0);
			}
			
			starIndex = 0;
			
			scale.x = 1f;
		}
	}
}
