/*
 * Keeps the scene's singleton list of points of interest and recounts visited and remaining ones
 * on every registration or visit. Visits adjust the GameManager time limit, raise
 * PointOfInterestVisited, show feedback, and can end the game once no point remains. Loading a
 * level resets the counters, and preloading clears the list except on restart.
 */
using System.Collections.Generic;

using ParkingGame.Gameplay;

using UnityEngine;



public class PointsOfInterestManager : MonoBehaviour
{
	public System.Action<PointOfInterest> PointOfInterestVisited;
	void OnPointOfInterestVisited(PointOfInterest point)
	{
		if (PointOfInterestVisited != null)
		{
			PointOfInterestVisited.Invoke(point);
		}
	}

	List<PointOfInterest> points = new List<PointOfInterest>();
	public int visitedPoints { get; private set; }
	public int remainingPoints { get; private set; }
	public int pointsCount { get; private set; }
	public bool allowGameFinishOnLastPoint;
	public bool POIAvalable { get; private set; }
	private bool canShowMassage = true;
	private static PointsOfInterestManager instance;
	public static PointsOfInterestManager Instance { get { return instance; } }


	#region Unity CallBacks

	void Awake()
	{
		instance = this;
		points.Clear();
		Init();

		GameManager.Instance.LevelLoaded += HandleLevelLoaded;
		GameManager.Instance.LevelPreload += HandleLevelPreloaded;
	}

	void OnDestroy()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
			GameManager.Instance.LevelPreload -= HandleLevelPreloaded;
		}
	}

	#endregion


	void Init()
	{
		visitedPoints = 0;
		remainingPoints = 0;
		pointsCount = 0;
		POIAvalable = false;
		// canShowMassage is false on Baby difficulty.
		canShowMassage = !(Settings.GameSettings.Instance.loadedLevelSettings.GameDifficulty == GameDifficulty.Baby);
	}

	void HandleLevelLoaded()
	{
		Init();

		UpdatePointsOfInterest();
		POIAvalable = pointsCount > 0;
	}

	void HandleLevelPreloaded()
	{
		// On restart the points keep their registrations, and RegisterPoint ignores duplicates if
		// they register again.
		if (GameManager.Instance.GameState != GameState.RestartingLevel)
		{
			points.Clear();
			POIAvalable = false;
		}
	}

	public void HandleShouldGameEnd()
	{
		// Finished needs at least one visited point, e.g. 1 of 3. With no points, or none visited,
		// the result is Failed.
		if (pointsCount > 0)
		{
			if (visitedPoints > 0)
			{
				GameManager.Instance.PlayEndGameAnimation(GameResult.Finished);
			}
			else
			{
				GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
			}
		}
		else
		{
			GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
		}
	}


	public void RegisterPoint(PointOfInterest point)
	{
		if (points.Contains(point))
		{
			return;
		}

		points.Add(point);
		UpdatePointsOfInterest();
		POIAvalable = true;
	}

	public void DeregisterPoint(PointOfInterest point)
	{
		if (points.Remove(point))
		{
			UpdatePointsOfInterest();
		}

		if (pointsCount == 0)
		{
			POIAvalable = false;
		}
	}

	public void PointVisited(PointOfInterest point, float bonus)
	{
		// The bonus is negative when a point becomes unvisited, which shortens the time limit.
		GameManager.Instance.IncreaseTimeLimit(bonus);

		UpdatePointsOfInterest();

		OnPointOfInterestVisited(point);

		// The game ends once no point remains unvisited and the flag is set. Otherwise a newly
		// visited point shows its bonus message, unless the bonus is roughly zero, and plays a
		// sound.
		if (remainingPoints == 0 && allowGameFinishOnLastPoint)
		{
			GameManager.Instance.PlayEndGameAnimation();
		}
		else if (point.IsVisited)
		{
			if (!Mathf.Approximately(point.timeBonus, 0.0f))
			{
				MessageDisplayManager.Instance.DisplayMessage("奖励时间: +" + point.timeBonus + " 秒.", 0.5f, 0.25f);
			}
			AudioManager.Instance.Play(Sound.Bong, true);
		}
	}

	private void UpdatePointsOfInterest()
	{
		visitedPoints = 0;
		remainingPoints = 0;
		pointsCount = points.Count;

		// For example, 4 points with 1 visited gives visitedPoints 1 and remainingPoints 3.
		for (int i = 0; i < points.Count; i++)
		{
			if (points[i].IsVisited)
			{
				visitedPoints += 1;
			}
			else
			{
				remainingPoints += 1;
			}
		}
	}

	public PointOfInterest[] GetAllPoints()
	{
		return points.ToArray();
	}

}
