/*
 * Shows a precision bar for the current parking target: a Checkpoint being parked at, or the
 * level's precise-parking finish. Awake subscribes to GameManager events. InitCheckpoints hooks
 * every Checkpoint's events on level load, and Init picks the finish monitor on each vehicle load.
 * Update shows or hides the indicator when the target's IsInFinishZone changes. While it is shown,
 * Update eases the bar width toward ParkingPrecision and its color toward colorFinish once past
 * RequiredPrecision. Showing and hiding are done by moving this object between two layers.
 */
using System.Collections.Generic;
using ParkingGame.Gameplay;
using ParkingGame.Waypoints;
using UnityEngine;

namespace ParkingGame.Levels
{
	public class ParkingIndicator : MonoBehaviour
	{
		public exSprite precisionBar;
		public Transform requiredPrecisionIndicator;
		public Color colorStart;
		public Color colorFinish;

		/// <summary>
		/// Indexed by Util.BoolToInt(lastState) in SetState to pick the layer.
		/// </summary>
		private readonly string[] layersNames = { "GUIInvisible", "GUI" };

		private bool lastState;
		private Vector3 scale = Vector3.one;

		private IParkingPoint currentParkingPoint;
		private List<Checkpoint> checkpoints;

		private PreciseParkingFinish preciseParkingFinish;

		private void Awake()
		{
			GameManager.Instance.VehicleLoaded += Init;
			GameManager.Instance.LevelLoaded += InitCheckpoints;
		}

		private void OnDestroy()
		{
			if (GameManager.Instance != null)
			{
				GameManager.Instance.VehicleLoaded -= Init;
				GameManager.Instance.LevelLoaded -= InitCheckpoints;
			}
		}

		private void Update()
		{
			if (currentParkingPoint != null)
			{
				// SetState is called only on a change, because hiding resets the bar and would
				// otherwise restart it every frame.
				if (lastState != currentParkingPoint.IsInFinishZone)
				{
					SetState(currentParkingPoint.IsInFinishZone);
				}

				if (lastState)
				{
					SetBarScale();
				}
			}
		}

		private void Init()
		{
			// A checkpoint still targeted on vehicle reload is treated as visited, so the target
			// falls back to the finish.
			if (currentParkingPoint != null && currentParkingPoint is Checkpoint)
			{
				HandleWaypointVisited(currentParkingPoint as Checkpoint);
			}

			if (GameManager.Instance.FinishMonitor is PreciseParkingFinish)
			{
				preciseParkingFinish = GameManager.Instance.FinishMonitor as PreciseParkingFinish;
				GameManager.Instance.GameFinished += HandleGameFinished;
				currentParkingPoint = preciseParkingFinish;
                
				HandleLevelLoaded();
				SetState(preciseParkingFinish.IsInFinishZone);
			}
			else
			{
				// Removes a subscription left by an earlier vehicle load when the finish is no
				// longer a precise-parking finish.
				GameManager.Instance.GameFinished -= HandleGameFinished;
				SetState(false);
			}
		}

		private void InitCheckpoints()
		{
			// Unsubscribes itself, so checkpoints are collected and hooked only on the first
			// LevelLoaded this object sees.
			GameManager.Instance.LevelLoaded -= InitCheckpoints;

			checkpoints = new List<Checkpoint>();

			if (WaypointManager.Instance != null && WaypointManager.Instance.Waypoints.Count > 0)
			{
				for (int i = 0; i < WaypointManager.Instance.Waypoints.Count; i++)
				{
					if (WaypointManager.Instance.Waypoints[i] is Checkpoint)
					{
						Checkpoint checkpoint = WaypointManager.Instance.Waypoints[i] as Checkpoint;
						checkpoints.Add(checkpoint);

						checkpoint.ParkingStarted += HandleParkingStarted;
						checkpoint.WaypointVisited += HandleWaypointVisited;
					}
				}
			}
		}

		private void HandleParkingStarted(Checkpoint obj)
		{
			currentParkingPoint = obj;

			SetRequiredPrecisionIndicator();
		}

		private void HandleWaypointVisited(Waypoint obj)
		{
			// Only the checkpoint currently targeted hands control back to the finish; visits to
			// other waypoints are ignored.
			if (obj == currentParkingPoint)
			{
				currentParkingPoint = preciseParkingFinish;

				SetRequiredPrecisionIndicator();
				SetState(false);
			}
		}

		private void SetBarScale()
		{
			if (precisionBar != null)
			{
				// The factor deltaTime*5 closes about 8% of the remaining gap per frame at 60 fps
				// (0.0167*5).
				scale.x = Mathf.Lerp(scale.x, currentParkingPoint.ParkingPrecision, Time.deltaTime * 5f);
				precisionBar.transform.localScale = scale;

				// Compared against the eased width, not the raw precision, so the color changes
				// only once the bar visibly passes the marker.
				if (scale.x > currentParkingPoint.RequiredPrecision)
				{
					precisionBar.color = Color.Lerp(precisionBar.color, colorFinish, Time.deltaTime * 5f);
				}
				else
				{
					precisionBar.color = Color.Lerp(precisionBar.color, colorStart, Time.deltaTime * 5f);
				}
			}
		}

		private void SetRequiredPrecisionIndicator()
		{
			if (currentParkingPoint != null)
			{
				float width = precisionBar.transform.GetComponent<MeshFilter>().sharedMesh.bounds.size.x;

				Vector3 pos = requiredPrecisionIndicator.localPosition;
				// Example: mesh width 2 and RequiredPrecision 0.75 put the marker 1.5 units right
				// of the bar's local x.
				pos.x = precisionBar.transform.localPosition.x + width * currentParkingPoint.RequiredPrecision;
				requiredPrecisionIndicator.transform.localPosition = pos;
			}
		}

		private void HandleLevelLoaded()
		{
			SetRequiredPrecisionIndicator();
			SetState(false);
		}

		private void HandleGameFinished()
		{
			GameManager.Instance.GameFinished -= HandleGameFinished;

			// Only an exactly zero TimeLeft hides the bar; other finishes leave it as it was.
			if (GameManager.Instance.TimeLeft == 0f)
			{
				SetState(false);
			}
		}

		private void SetState(bool state)
		{
			// Hiding resets width to zero and color to colorStart, so the next showing grows from
			// empty.
			if (!state)
			{
				scale.x = 0f;
				precisionBar.transform.localScale = scale;
				precisionBar.color = colorStart;
			}

			lastState = state;
			Util.MoveToLayer(transform, LayerMask.NameToLayer(layersNames[Util.BoolToInt(lastState)]));
		}
	}
}
