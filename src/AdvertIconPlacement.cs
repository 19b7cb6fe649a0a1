using UnityEngine;

/// <summary>
/// A spot on a menu where the plugin may draw a cross-promotion icon, as large as this object's
/// bounds. It is registered with AdvertIconManager while it exists, if it fits the screen's shape.
/// </summary>
public class AdvertIconPlacement : BoundsObject
{
	public IconPlacementVariant iconVariant;
	public AdIconScreenVariant screenVariant;
	/// <summary>
	/// Placements of one variant are ordered by ascending priority.
	/// </summary>
	public int priority;

	/// <summary>
	/// Screen pixel position the icon was last registered at.
	/// </summary>
	public int PositionX { get; set; }
	public int PositionY { get; set; }

	private void Awake()
	{
		if (AdvertIconManager.Instance.ScreenVariantMatch(screenVariant))
		{
			AdvertIconManager.Instance.RegisterClient(this);
		}
	}

	private void OnDestroy()
	{
		AdvertIconManager.Instance.RemoveClient(this);
	}
}
