/*
 * Drives a progress bar by scaling one transform axis toward a value clamped to 0–1 and by tinting
 * its sprite according to threshold zones, raising ZoneChanged when the number of passed
 * thresholds changes. Awake records the sprite's starting color as the default and calls
 * InitColorZones, which measures the full bar once and places the zone markers. Each later
 * Progress assignment calls SetBarGraphics, which eases the scale and color and works out the zone
 * again.
 */
using System;
using UnityEngine;
public class BarProgress : MonoBehaviour
{
	[Serializable]
	public class ColorZone
	{
		public float changeValue;

		public exSprite zoneIndicator;

		public Color color;
	}

	public Transform bar;

	public Alignment alignment;

	public exSprite barSprite;

	public ColorZone[] colorZones;

	public Color defaultColor;

	public Color currentColor;

	/// <summary>
	/// Count of thresholds passed, from 0 to colorZones.Length, and the value sent with
	/// ZoneChanged; currentZone holds the index of the last threshold passed, or 0 when none is.
	/// </summary>
	public int zone;

	private int currentZone;

	private float progress;

	public float Progress
	{
		get
		{
			return progress;
		}
		set
		{
			progress = Mathf.Clamp01(value);
			SetBarGraphics();
		}
	}

	private void Awake()
	{
		if (barSprite != null)
		{
			defaultColor = barSprite.color;
			currentColor = defaultColor;
		}
		InitColorZones();
	}

	public void InitColorZones()
	{
		// The enum value is used as a Vector3 index, so it must be 0, 1 or 2.
		int axis = (int)alignment;
		Vector3 localScale = bar.transform.localScale;
		// Setting the scale to 1 first makes the measured bounds those of the full bar; it is set
		// to 0 afterwards so the bar starts empty.
		localScale[axis] = 1f;
		bar.transform.localScale = localScale;
		Vector3 barSize = bar.transform.rotation * ParkingGame.Util.CalculateObjectBounds(bar.gameObject).size;
		for (int i = 0; i < colorZones.Length; i++)
		{
			// Example: a bar 4 units long on the axis with changeValue 0.25 gets its marker 1 unit
			// past the bar's local position; thresholds at the ends get no marker.
			if (colorZones[i].changeValue != 0f && colorZones[i].changeValue != 1f)
			{
				colorZones[i].zoneIndicator.transform.parent = bar.parent;
				Vector3 localPosition = colorZones[i].zoneIndicator.transform.localPosition;
				localPosition[axis] = bar.transform.localPosition[axis] + barSize[axis] * colorZones[i].changeValue;
				colorZones[i].zoneIndicator.transform.localPosition = localPosition;
			}
		}
		localScale[axis] = 0f;
		bar.transform.localScale = localScale;
	}

	private void SetBarGraphics()
	{
		int axis = (int)alignment;
		Vector3 localScale = bar.transform.localScale;
		localScale[axis] = Mathf.Lerp(localScale[axis], progress, Time.deltaTime * 5f);
		bar.localScale = localScale;
		if (barSprite != null && colorZones.Length > 0)
		{
			// Thresholds are taken as ascending. Example with 0.3 and 0.6: progress 0.5 from
			// currentZone 0 stops at i = 1, giving currentZone 0 and zone 1; progress 0.7 reaches
			// the last index, giving currentZone 1 and zone 2.
			if (currentZone == 0 && progress < colorZones[0].changeValue)
			{
				if (zone != 0)
				{
					if (currentColor != defaultColor)
					{
						currentColor = defaultColor;
					}
					zone = 0;
					OnZoneChanged(zone);
				}
			}
			else if (currentZone < colorZones.Length && progress > colorZones[currentZone].changeValue)
			{
				for (int i = currentZone; i < colorZones.Length; i++)
				{
					if (progress < colorZones[i].changeValue)
					{
						currentZone = i - 1;
						currentColor = colorZones[i - 1].color;
						if (zone != i)
						{
							zone = i;
							OnZoneChanged(zone);
						}
						break;
					}
					if (i == colorZones.Length - 1)
					{
						currentZone = i;
						currentColor = colorZones[i].color;
						if (zone != i + 1)
						{
							zone = i + 1;
							OnZoneChanged(zone);
						}
						break;
					}
				}
			}
			else if (currentZone > 0 && progress < colorZones[currentZone].changeValue)
			{
				for (int zoneIndex = currentZone - 1; zoneIndex >= 0; zoneIndex--)
				{
					if (progress > colorZones[zoneIndex].changeValue)
					{
						currentZone = zoneIndex;
						currentColor = colorZones[zoneIndex].color;
						zone = zoneIndex + 1;
						OnZoneChanged(zone);
						break;
					}
					if (zoneIndex == 0 && progress < colorZones[0].changeValue)
					{
						currentZone = 0;
						currentColor = defaultColor;
						zone = 0;
						OnZoneChanged(zone);
					}
				}
			}
			if (barSprite.color != colorZones[currentZone].color)
			{
				barSprite.color = Color.Lerp(barSprite.color, currentColor, Time.deltaTime * 5f);
			}
		}
	}

	public event Action<int> ZoneChanged;

	private void OnZoneChanged(int zone)
	{
		if (this.ZoneChanged != null)
		{
			this.ZoneChanged(zone);
		}
	}
}
