/// <summary>
/// Easing curves of Equations.
/// </summary>
public enum Ease
{
	EaseInExpo,
	EaseOutExpo,
	EaseInElastic,
	EaseOutElastic
}
