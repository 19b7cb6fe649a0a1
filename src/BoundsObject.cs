using UnityEngine;

/// <summary>
/// World bounds of this object's renderers, for layout.
/// </summary>
public class BoundsObject : MonoBehaviour
{
	public Bounds Bounds
	{
		get
		{
			return ParkingGame.Util.CalculateObjectBounds(gameObject);
		}
	}

	/// <summary>
	/// Offset from the bounds centre to the pivot: a bounds centre placed at p puts the pivot at p
	/// plus this.
	/// </summary>
	public Vector3 TransformOffset
	{
		get
		{
			return transform.position - Bounds.center;
		}
	}
}
