namespace AnimationContainers
{
	/// <summary>
	/// One animated value of a GameObjectAnimation, eased from its start to its end over duration.
	/// </summary>
	public abstract class AnimationContainer {
		protected float duration;
		protected Ease ease;

		protected AnimationContainer(float duration, Ease ease){
			this.duration = duration;
			this.ease = ease;
		}

		/// <summary>
		/// Sets the value for the given time (clamped to 0..duration) and returns true while the time
		/// is within the animation, false once it has run past either end.
		/// </summary>
		public bool MoveTo(float time){
			Apply(time);
			return time >= 0.0f && time <= duration;
		}

		protected abstract void Apply(float time);
	}
}
