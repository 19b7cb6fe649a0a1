using ParkingGame.Traffic_v2;
using UnityEngine;

namespace GameStateRecording
{
	/// <summary>
	/// Records a pooled pedestrian every frame while it is active. A rewind shows it where it was
	/// and, on resume, lets it walk on from there.
	/// </summary>
	public class PedestrianStateRecorder : MonoBehaviour, IObjectStateRecorder
	{
		private PedestrianBehaviour pedestrian;
		private ValueChangeTracker<PedestrianState> states = new ValueChangeTracker<PedestrianState>();
		private bool wasActive;
		private float lastTrimTime;

		public float BufferLengthSeconds { get; private set; }

		void Awake()
		{
			pedestrian = GetComponent<PedestrianBehaviour>();
			if (GameStateRecorder.Instance != null)
			{
				GameStateRecorder.Instance.RegisterRecorder(this);
			}
		}

		void OnDestroy()
		{
			if (GameStateRecorder.Instance != null)
			{
				GameStateRecorder.Instance.DeregisterRecorder(this);
			}
		}

		public void InitObject(float bufferLengthSeconds)
		{
			BufferLengthSeconds = bufferLengthSeconds;
			InitVariables();
		}

		/// <summary>
		/// Drops the whole recording.
		/// </summary>
		public void RestartClear()
		{
			states = new ValueChangeTracker<PedestrianState>();
		}

		/// <summary>
		/// Starts a new recording from the pedestrian as it is now.
		/// </summary>
		public void InitVariables()
		{
			wasActive = pedestrian.gameObject.activeSelf;
			states = new ValueChangeTracker<PedestrianState>(Capture());
		}

		public void Reset()
		{
			InitVariables();
		}

		public void RecordFrame(float time)
		{
			// An idle pedestrian in the pool does not change, so only its deactivation is stored.
			if (!pedestrian.gameObject.activeSelf && !wasActive)
			{
				return;
			}
			wasActive = pedestrian.gameObject.activeSelf;
			states.AddChange(time, Capture());

			if (time - lastTrimTime > 1f)
			{
				lastTrimTime = time;
				states.RemoveBeforeTime(time - BufferLengthSeconds);
			}
		}

		public void SetFrame(float time)
		{
			PedestrianState state = states.GetValue(time);
			if (state == null)
			{
				return;
			}

			if (pedestrian.gameObject.activeSelf != state.active)
			{
				pedestrian.gameObject.SetActive(state.active);
				PedestrianManager.Instance.UpdatePedestrianStatus(pedestrian, state.active);
			}
			if (state.active)
			{
				pedestrian.transform.position = pedestrian.PedestrianPosition = state.position;
				pedestrian.transform.rotation = state.rotation;
			}
		}

		public void StartRewind(float time)
		{
			RecordFrame(time);
		}

		public void StopRewind(float time)
		{
			SetFrame(time);
			PedestrianState state = states.GetValue(time);
			states.RemoveToTime(time);
			wasActive = pedestrian.gameObject.activeSelf;
			if (state == null)
			{
				return;
			}

			if (pedestrian.CurrentGroup != state.group)
			{
				pedestrian.DisablePedestrian();
				pedestrian.CurrentGroup = state.group;
				if (state.group != null)
				{
					state.group.ObjectsOnGroup++;
				}
			}
			pedestrian.Crashed = state.crashed;
			pedestrian.TargetPointId = state.targetPointId;
			pedestrian.Backward = state.backward;
		}

		private PedestrianState Capture()
		{
			PedestrianState state = new PedestrianState();
			state.active = pedestrian.gameObject.activeSelf;
			state.crashed = pedestrian.Crashed;
			state.position = pedestrian.transform.position;
			state.rotation = pedestrian.transform.rotation;
			state.group = state.active ? pedestrian.CurrentGroup : null;
			state.targetPointId = pedestrian.TargetPointId;
			state.backward = pedestrian.Backward;
			return state;
		}
	}
}
