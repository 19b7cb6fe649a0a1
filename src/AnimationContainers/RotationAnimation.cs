/*
 * Eases a transform's local rotation through Euler angles, rebuilt as a quaternion each frame.
 */
using UnityEngine;

namespace AnimationContainers
{
	/// <summary>
	/// Eases the local Euler angles per axis.
	/// </summary>
	public class RotationAnimation : AnimationContainer {
		private Transform transform;
		private Vector3 from, change;

		public RotationAnimation(Transform transform, Vector3 from, Vector3 to, float duration, Ease ease) : base(duration, ease){
			this.transform = transform;
			this.from = from;
			// The change is a plain subtraction, so 0 to 350 turns 350 degrees, not -10.
			change = to - from;
		}

		protected override void Apply(float time){
			transform.localRotation = Quaternion.Euler(Equations.ChangeVector(time, from, change, duration, ease));
		}
	}
}
