/*
 * Captures a pooled pedestrian's activity, pose and walking route into a PedestrianState and plays
 * such states back. Apply restores only the pose, while Resume restores the route and moves the
 * pedestrian to the recorded group when it differs.
 */
using ParkingGame.Traffic_v2;

namespace GameStateRecording
{
	/// <summary>
	/// Records a pooled pedestrian every frame while it is active. A rewind shows it where it was
	/// and, on resume, lets it walk on from there.
	/// </summary>
	public class PedestrianStateRecorder : AgentStateRecorder<PedestrianBehaviour, PedestrianState>
	{
		protected override bool IsActive(PedestrianState state)
		{
			return state.active;
		}

		protected override void UpdateStatus(bool active)
		{
			PedestrianManager.Instance.UpdatePedestrianStatus(agent, active);
		}

		protected override void Apply(PedestrianState state)
		{
			agent.transform.position = agent.PedestrianPosition = state.position;
			agent.transform.rotation = state.rotation;
		}

		protected override void Resume(PedestrianState state)
		{
			// On a group change, DisablePedestrian runs first, then the recorded group's
			// ObjectsOnGroup grows by one; a null group counts nothing.
			if (agent.CurrentGroup != state.group)
			{
				agent.DisablePedestrian();
				agent.CurrentGroup = state.group;
				if (state.group != null)
				{
					state.group.ObjectsOnGroup++;
				}
			}
			agent.Crashed = state.crashed;
			agent.TargetPointId = state.targetPointId;
			agent.Backward = state.backward;
		}

		protected override PedestrianState Capture()
		{
			PedestrianState state = new PedestrianState();
			state.active = agent.gameObject.activeSelf;
			state.crashed = agent.Crashed;
			state.position = agent.transform.position;
			state.rotation = agent.transform.rotation;
			// An inactive pedestrian records a null group, so resuming to that state leaves it in
			// no group.
			state.group = state.active ? agent.CurrentGroup : null;
			state.targetPointId = agent.TargetPointId;
			state.backward = agent.Backward;
			return state;
		}
	}
}
