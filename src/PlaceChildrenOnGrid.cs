/*
 * Fills the Grid on this object with BoundsObjects found under it, sorted by name. Cells are sized
 * from the first one and the area from the BoxCollider size.
 */
using UnityEngine;
using ParkingGame;
using System.Linq;

[RequireComponent(typeof(Grid))]
[RequireComponent(typeof(BoxCollider))]
public class PlaceChildrenOnGrid : MonoBehaviour
{
	#region Private components

	private Grid grid;

	#endregion

	#region Setup methods

	void Start ()
	{
		//grid settings
		grid = GetComponent<Grid>();

		//get children and set them up on the grid
		BoundsObject [] boundsObjects = GetComponentsInChildren<BoundsObject>().OrderBy(x => x.name).ToArray();

		if (boundsObjects.Length > 0)
		{
			grid.GridCellSize = boundsObjects [0].Bounds;
		}

		grid.Size = GetComponent<BoxCollider>().size;

		foreach (var boundObject in boundsObjects)
		{
			// Inactive children are skipped, so the next active one takes their slot.
			if (boundObject.gameObject.activeInHierarchy)
				grid.AddElement(boundObject.gameObject);
		}
	}

	#endregion
}
