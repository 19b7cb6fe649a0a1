/*
 * Eases a transform's local position from a start point to an end point.
 */
using UnityEngine;

namespace AnimationContainers
{
	public class MoveAnimation : AnimationContainer {
		private Transform transform;
		private Vector3 from, change;

		public MoveAnimation(Transform transform, Vector3 from, Vector3 to, float duration, Ease ease) : base(duration, ease){
			this.transform = transform;
			this.from = from;
			// Storing the offset lets Apply add the eased share to from.
			change = to - from;
		}

		protected override void Apply(float time){
			transform.localPosition = Equations.ChangeVector(time, from, change, duration, ease);
		}
	}
}
