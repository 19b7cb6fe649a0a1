/*
 * Eases a transform's local scale between two sizes over the duration.
 */
using UnityEngine;

namespace AnimationContainers
{
	public class ScaleAnimation : AnimationContainer {
		private Transform transform;
		private Vector3 from, change;

		public ScaleAnimation(Transform transform, Vector3 from, Vector3 to, float duration, Ease ease) : base(duration, ease){
			this.transform = transform;
			this.from = from;
			// With equal from and to the change is zero, holding the scale.
			change = to - from;
		}

		protected override void Apply(float time){
			// Elastic eases overshoot, so the scale can briefly pass the end size.
			transform.localScale = Equations.ChangeVector(time, from, change, duration, ease);
		}
	}
}
