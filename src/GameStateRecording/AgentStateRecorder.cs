using UnityEngine;

namespace GameStateRecording
{
	/// <summary>
	/// Records a pooled agent every frame while it is active. A rewind shows it where it was;
	/// what a state holds, how it is shown and how the agent resumes is up to the subclass.
	/// </summary>
	public abstract class AgentStateRecorder<TAgent, TState> : MonoBehaviour, IObjectStateRecorder
		where TAgent : Component
		where TState : class, IObjectState
	{
		protected TAgent agent;
		private ValueChangeTracker<TState> states = new ValueChangeTracker<TState>();
		private bool wasActive;
		private float lastTrimTime;

		public float BufferLengthSeconds { get; private set; }

		void Awake()
		{
			agent = GetComponent<TAgent>();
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
			states = new ValueChangeTracker<TState>();
		}

		/// <summary>
		/// Starts a new recording from the agent as it is now.
		/// </summary>
		public void InitVariables()
		{
			wasActive = agent.gameObject.activeSelf;
			states = new ValueChangeTracker<TState>(Capture());
		}

		public void Reset()
		{
			InitVariables();
		}

		public void RecordFrame(float time)
		{
			// An idle agent in the pool does not change, so only its deactivation is stored.
			if (!agent.gameObject.activeSelf && !wasActive)
			{
				return;
			}
			wasActive = agent.gameObject.activeSelf;
			states.AddChange(time, Capture());

			if (time - lastTrimTime > 1f)
			{
				lastTrimTime = time;
				states.RemoveBeforeTime(time - BufferLengthSeconds);
			}
		}

		public void SetFrame(float time)
		{
			TState state = states.GetValue(time);
			if (state == null)
			{
				return;
			}

			bool active = IsActive(state);
			if (agent.gameObject.activeSelf != active)
			{
				agent.gameObject.SetActive(active);
				UpdateStatus(active);
			}
			if (active)
			{
				Apply(state);
			}
		}

		public void StartRewind(float time)
		{
			RecordFrame(time);
		}

		public void StopRewind(float time)
		{
			SetFrame(time);
			TState state = states.GetValue(time);
			states.RemoveToTime(time);
			wasActive = agent.gameObject.activeSelf;
			if (state != null)
			{
				Resume(state);
			}
		}

		protected abstract TState Capture();

		protected abstract bool IsActive(TState state);

		/// <summary>
		/// Tells the agent's manager that the agent was switched on or off by a rewind.
		/// </summary>
		protected abstract void UpdateStatus(bool active);

		/// <summary>
		/// Shows an active agent where it was.
		/// </summary>
		protected abstract void Apply(TState state);

		/// <summary>
		/// Lets the agent carry on from the state it was set back to.
		/// </summary>
		protected abstract void Resume(TState state);
	}
}
