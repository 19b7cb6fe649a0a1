/*
 * Eases a sprite's colour, alpha included, from one colour to another.
 */
using UnityEngine;

namespace AnimationContainers
{
	public class exSpriteColorAnimation : AnimationContainer {
		private exSprite sprite;
		private Color from, change;

		public exSpriteColorAnimation(exSprite sprite, Color from, Color to, float duration, Ease ease) : base(duration, ease){
			this.sprite = sprite;
			this.from = from;
			// Unity colours are not clamped, so a negative channel change is kept.
			change = to - from;
		}

		protected override void Apply(float time){
			sprite.color = Equations.ChangeColor(time, from, change, duration, ease);
		}
	}
}
