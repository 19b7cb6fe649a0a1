using ParkingGame.Traffic_v2;
using UnityEngine;

namespace GameStateRecording
{
	/// <summary>
	/// Records a pooled traffic car every frame while it is active. A rewind shows it where it was
	/// and, on resume, puts it back on its route, its crossing and in the manager's lists as it was.
	/// </summary>
	public class NewTrafficCarStateRecorder : MonoBehaviour, IObjectStateRecorder
	{
		private TrafficCarBehaviour car;
		private ValueChangeTracker<NewTrafficCarState> states = new ValueChangeTracker<NewTrafficCarState>();
		private bool wasActive;
		private float lastTrimTime;

		public float BufferLengthSeconds { get; private set; }

		void Awake()
		{
			car = GetComponent<TrafficCarBehaviour>();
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
			states = new ValueChangeTracker<NewTrafficCarState>();
		}

		/// <summary>
		/// Starts a new recording from the car as it is now.
		/// </summary>
		public void InitVariables()
		{
			wasActive = car.gameObject.activeSelf;
			states = new ValueChangeTracker<NewTrafficCarState>(Capture());
		}

		public void Reset()
		{
			InitVariables();
		}

		public void RecordFrame(float time)
		{
			// An idle car in the pool does not change, so only its deactivation is stored.
			if (!car.gameObject.activeSelf && !wasActive)
			{
				return;
			}
			wasActive = car.gameObject.activeSelf;
			states.AddChange(time, Capture());

			if (time - lastTrimTime > 1f)
			{
				lastTrimTime = time;
				states.RemoveBeforeTime(time - BufferLengthSeconds);
			}
		}

		public void SetFrame(float time)
		{
			NewTrafficCarState state = states.GetValue(time);
			if (state == null)
			{
				return;
			}

			if (car.gameObject.activeSelf != state.active)
			{
				car.gameObject.SetActive(state.active);
				TrafficManager.Instance.UpdateVehicleStatus(car, state.active);
			}
			if (state.active)
			{
				car.transform.position = state.position;
				car.transform.rotation = state.rotation;
			}
		}

		public void StartRewind(float time)
		{
			RecordFrame(time);
		}

		public void StopRewind(float time)
		{
			SetFrame(time);
			NewTrafficCarState state = states.GetValue(time);
			states.RemoveToTime(time);
			wasActive = car.gameObject.activeSelf;
			if (state == null || car.RouteWrapper == null)
			{
				return;
			}

			RouteWrapperBase wrapper = car.RouteWrapper;
			if (wrapper.lastCrossing != null)
			{
				wrapper.lastCrossing.RemoveCarFromCrossRoad(car);
				wrapper.lastCrossing.RemoveCarFromWaiting(car);
			}

			car.Initialized = state.active && state.initialized;
			car.Crashed = state.crashed;
			if (car.Initialized)
			{
				car.CarRigidbody.velocity = state.velocity;

				wrapper.InitRoute(state.routePoint);
				wrapper.currentGroupOnPath = state.groupOnPath;
				wrapper.nextCrossroadDirection = state.crossroadDirection;
				wrapper.lastCrossing = state.crossing;
				car.Route.Clear();
				car.Route.AddRange(state.route);
				car.LastDecisionIndex = state.lastDecisionIndex;
				car.CarTurnDirection = state.turnDirection;
				car.Braking = state.braking;
				car.OnCrossroad = state.onCrossroad;
				car.WaitingOnCrossroad = state.waitingOnCrossroad;

				if (state.crossing != null && state.onCrossroad)
					state.crossing.carsOnCrossroad.Add(car);
				if (state.crossing != null && state.waitingOnCrossroad)
					state.crossing.waitingCars.Add(car);
			}
			car.InitAfterTimeRewind();
		}

		private NewTrafficCarState Capture()
		{
			NewTrafficCarState state = new NewTrafficCarState();
			state.active = car.gameObject.activeSelf;
			state.initialized = car.Initialized;
			state.crashed = car.Crashed;
			state.position = car.transform.position;
			state.rotation = car.transform.rotation;

			if (state.active && car.Initialized)
			{
				state.velocity = car.CarRigidbody.velocity;
				state.route = car.Route.ToArray();
				state.routePoint = car.RouteWrapper.GetCurrentPoint();
				state.groupOnPath = car.RouteWrapper.currentGroupOnPath;
				state.crossroadDirection = car.RouteWrapper.nextCrossroadDirection;
				state.lastDecisionIndex = car.LastDecisionIndex;
				state.turnDirection = car.CarTurnDirection;
				state.braking = car.Braking;
				state.crossing = car.RouteWrapper.lastCrossing;
				state.onCrossroad = car.OnCrossroad;
				state.waitingOnCrossroad = car.WaitingOnCrossroad;
			}
			return state;
		}
	}
}
