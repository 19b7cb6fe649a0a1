namespace GameStateRecording
{
	/// <summary>
	/// Records the player's vehicle every frame. A rewind puts it back where it was, and on resume it
	/// moves on as it moved then.
	/// </summary>
	public class VehicleStateRecorder : AgentStateRecorder<Vehicle, VehicleState>
	{
		protected override bool IsActive(VehicleState state)
		{
			return true;
		}

		protected override void UpdateStatus(bool active)
		{
		}

		protected override void Apply(VehicleState state)
		{
			agent.transform.position = state.position;
			agent.transform.rotation = state.rotation;
		}

		protected override void Resume(VehicleState state)
		{
			agent.Rigidbody.velocity = state.velocity;
			agent.Rigidbody.angularVelocity = state.angularVelocity;
		}

		protected override VehicleState Capture()
		{
			VehicleState state = new VehicleState();
			state.position = agent.transform.position;
			state.rotation = agent.transform.rotation;
			state.velocity = agent.Rigidbody.velocity;
			state.angularVelocity = agent.Rigidbody.angularVelocity;
			return state;
		}
	}
}
