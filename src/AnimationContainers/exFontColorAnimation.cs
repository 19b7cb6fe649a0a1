/*
 * Eases both gradient colours of a sprite font together, with one duration and ease for the top
 * and the bottom.
 */
using UnityEngine;

namespace AnimationContainers
{
	/// <summary>
	/// Eases the top and bottom gradient colours of a sprite font.
	/// </summary>
	public class exFontColorAnimation : AnimationContainer {
		private exSpriteFont font;
		private Color fromTop, fromBot, changeTop, changeBot;

		public exFontColorAnimation(exSpriteFont font, Color fromTop, Color fromBot, Color toTop, Color toBot, float duration, Ease ease) : base(duration, ease){
			this.font = font;
			this.fromTop = fromTop;
			this.fromBot = fromBot;
			changeTop = toTop - fromTop;
			// Colour subtraction works per channel, alpha included, so each channel eases
			// separately toward its end value.
			changeBot = toBot - fromBot;
		}

		protected override void Apply(float time){
			font.topColor = Equations.ChangeColor(time, fromTop, changeTop, duration, ease);
			font.botColor = Equations.ChangeColor(time, fromBot, changeBot, duration, ease);
		}
	}
}
