/*
 * Captures a traffic car each frame as a new NewTrafficCarState. The transform, flags and crash
 * state are always recorded, but velocity, route and crossing data only while the car is active
 * and initialized. During rewind Apply only moves the transform. Resume first clears the car from
 * its current crossing, then rebuilds its physics, route and crossing membership from the record.
 */
using ParkingGame.Traffic_v2;

namespace GameStateRecording
{
	/// <summary>
	/// Records a pooled traffic car every frame while it is active. A rewind shows it where it was
	/// and, on resume, puts it back on its route, its crossing and in the manager's lists as it was.
	/// </summary>
	public class NewTrafficCarStateRecorder : AgentStateRecorder<TrafficCarBehaviour, NewTrafficCarState>
	{
		protected override bool IsActive(NewTrafficCarState state)
		{
			return state.active;
		}

		protected override void UpdateStatus(bool active)
		{
			TrafficManager.Instance.UpdateVehicleStatus(agent, active);
		}

		protected override void Apply(NewTrafficCarState state)
		{
			agent.transform.position = state.position;
			agent.transform.rotation = state.rotation;
		}

		protected override void Resume(NewTrafficCarState state)
		{
			// A car without a route wrapper has no route state to restore, so it also skips
			// InitAfterTimeRewind.
			if (agent.RouteWrapper == null)
			{
				return;
			}

			RouteWrapperBase wrapper = agent.RouteWrapper;
			// The car leaves its current crossing's lists first, so the Add calls below start from
			// a car listed on neither.
			if (wrapper.lastCrossing != null)
			{
				wrapper.lastCrossing.RemoveCarFromCrossRoad(agent);
				wrapper.lastCrossing.RemoveCarFromWaiting(agent);
			}

			// A car recorded as inactive comes back uninitialized, so route fields that Capture
			// left at their defaults are never read.
			agent.Initialized = state.active && state.initialized;
			agent.Crashed = state.crashed;
			if (agent.Initialized)
			{
				agent.CarRigidbody.velocity = state.velocity;

				// The group and connection index are assigned after InitRoute, so any values
				// InitRoute sets for them are replaced by the recorded ones.
				wrapper.InitRoute(state.routePoint);
				wrapper.currentGroupOnPath = state.groupOnPath;
				wrapper.nextConnectionIndex = state.crossroadDirection;
				wrapper.lastCrossing = state.crossing;
				// The list is refilled in place. Capture stored an array copy, so later route
				// changes do not alter the record.
				agent.Route.Clear();
				agent.Route.AddRange(state.route);
				agent.LastDecisionIndex = state.lastDecisionIndex;
				agent.CarTurnDirection = state.turnDirection;
				agent.Braking = state.braking;
				agent.OnCrossroad = state.onCrossroad;
				agent.WaitingOnCrossroad = state.waitingOnCrossroad;

				if (state.crossing != null && state.onCrossroad)
					state.crossing.carsOnCrossroad.Add(agent);
				if (state.crossing != null && state.waitingOnCrossroad)
					state.crossing.waitingCars.Add(agent);
			}
			// Runs on every resume, whether or not the car was initialized.
			agent.InitAfterTimeRewind();
		}

		protected override NewTrafficCarState Capture()
		{
			NewTrafficCarState state = new NewTrafficCarState();
			state.active = agent.gameObject.activeSelf;
			state.initialized = agent.Initialized;
			state.crashed = agent.Crashed;
			state.position = agent.transform.position;
			state.rotation = agent.transform.rotation;

			// Only an active, initialized car has route data; otherwise these fields keep their
			// defaults: null route and crossing, and zero indices.
			if (state.active && agent.Initialized)
			{
				state.velocity = agent.CarRigidbody.velocity;
				state.route = agent.Route.ToArray();
				state.routePoint = agent.RouteWrapper.GetCurrentPoint();
				state.groupOnPath = agent.RouteWrapper.currentGroupOnPath;
				state.crossroadDirection = agent.RouteWrapper.nextConnectionIndex;
				state.lastDecisionIndex = agent.LastDecisionIndex;
				state.turnDirection = agent.CarTurnDirection;
				state.braking = agent.Braking;
				state.crossing = agent.RouteWrapper.lastCrossing;
				state.onCrossroad = agent.OnCrossroad;
				state.waitingOnCrossroad = agent.WaitingOnCrossroad;
			}
			return state;
		}
	}
}
