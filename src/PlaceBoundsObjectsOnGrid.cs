/*
 * On Start, sizes the Grid on this object from the first listed BoundsObject as the cell and the
 * inspector bounds as the area. It then adds each active listed object in array order.
 */
using UnityEngine;
using ParkingGame;

[RequireComponent(typeof(Grid))]
public class PlaceBoundsObjectsOnGrid : MonoBehaviour
{
	#region Inspector properties

	public Bounds bounds;
	public BoundsObject [] boundsObjects;

	#endregion

	#region Private components

	private Grid grid;


	#endregion

	#region Setup methods

	void Start()
	{
		grid = GetComponent<Grid>();	

		//adjust the grid to fit the elements
		if (boundsObjects.Length > 0 && boundsObjects [0] != null)
		{
			grid.GridCellSize = boundsObjects [0].Bounds;
			grid.Size = bounds.size;

			//generate children
			foreach (var memberBounds in boundsObjects)
			{
				// Inactive objects are skipped and take no slot.
				if (memberBounds.gameObject.activeInHierarchy)
					grid.AddElement(memberBounds.gameObject);
			}
		}

	}

	#endregion

	#region Debug

	void OnDrawGizmosSelected()
	{
		Util.DrawBounds(bounds, Color.blue);
	}

	#endregion
}
