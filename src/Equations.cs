using UnityEngine;

/// <summary>
/// Penner easing: the value at time t of a change from start by change over duration, eased by
/// ease. Time is clamped to 0..duration.
/// </summary>
public static class Equations
{
	public static Vector3 ChangeVector(float t, Vector3 start, Vector3 change, float duration, Ease ease)
	{
		return new Vector3(
			ChangeFloat(t, start.x, change.x, duration, ease),
			ChangeFloat(t, start.y, change.y, duration, ease),
			ChangeFloat(t, start.z, change.z, duration, ease));
	}

	public static Color ChangeColor(float t, Color start, Color change, float duration, Ease ease)
	{
		return new Color(
			ChangeFloat(t, start.r, change.r, duration, ease),
			ChangeFloat(t, start.g, change.g, duration, ease),
			ChangeFloat(t, start.b, change.b, duration, ease),
			ChangeFloat(t, start.a, change.a, duration, ease));
	}

	static float ChangeFloat(float t, float start, float change, float duration, Ease ease)
	{
		if (duration <= 0f || t >= duration)
		{
			return start + change;
		}
		if (t <= 0f)
		{
			return start;
		}

		t /= duration;
		// Elastic curves swing with a period of 0.3 of the duration.
		float period = 0.3f;
		float shift = period / 4f;
		switch (ease)
		{
			case Ease.EaseInExpo:
				return change * Mathf.Pow(2f, 10f * (t - 1f)) + start;
			case Ease.EaseOutExpo:
				return change * (1f - Mathf.Pow(2f, -10f * t)) + start;
			case Ease.EaseInElastic:
				t -= 1f;
				return -change * Mathf.Pow(2f, 10f * t) * Mathf.Sin((t - shift) * (2f * Mathf.PI) / period) + start;
			default: // EaseOutElastic
				return change * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - shift) * (2f * Mathf.PI) / period) + change + start;
		}
	}
}
