/*
 * Builds a rectangle of slot positions inside gridMaxBounds and snaps added objects onto those
 * slots in the order they were added. Setting GridBounds, Size or GridCellSize, or moving the
 * transform, rebuilds the slots, but only after a cell size has been set. Each cell is the cell
 * bounds plus elementMargin, stretched so that whole cells fill the area. Slots fill left to
 * right, then top to bottom. With ExecuteInEditMode, the move check also runs in the editor.
 */
using System.Collections.Generic;
using UnityEngine;
using ParkingGame;
using System;

[ExecuteInEditMode]
public class Grid : MonoBehaviour
{
	#region Inspector properties

	public Vector2 elementMargin;
	public float depthElementOffset = -0.1f;

	#endregion

	#region Private components

	/// <summary>
	/// Indexed as column then row. It stays null until a cell size is set and a rebuild runs.
	/// </summary>
	private Vector3 [,] gridSlots;
	private Bounds currentBounds;
	private Vector3 lastPosition;
	private Bounds gridMaxBounds = new Bounds(Vector3.zero, Vector3.zero);
	private Bounds gridCellSize;
	private List<GameObject> boundElements = new List<GameObject>();

	#endregion

	#region Properties

	public Bounds GridBounds
	{
		get
		{
			return gridMaxBounds;
		}
		set
		{
			gridMaxBounds = new Bounds(value.center, value.size);
			CalculateGridSlots();
		}
	}

	public Vector2 Size
	{
		get
		{
			return new Vector2(gridMaxBounds.size.x, gridMaxBounds.size.y);
		}
		set
		{
			gridMaxBounds = new Bounds(transform.position, new Vector3(value.x, value.y, 0));
			CalculateGridSlots();
		}
	}

	public Bounds GridCellSize
	{
		get
		{
			return gridCellSize;
		}
		set
		{
			gridCellSize = value;
			CalculateGridSlots();
		}
	}

	public int GridCapacity
	{
		get
		{
			if (gridSlots != null)
			{
				return gridSlots.Length;
			}
			else
			{
				return 0;
			}
		}
	}

	public List<GameObject> Elements
	{
		get
		{
			return boundElements;
		}
	}

	#endregion

	#region Setup methods

	void Update()
	{
		// Whenever the transform moves, the grid is recentred on the new position and keeps its
		// size.
		if (lastPosition != transform.position)
		{
			lastPosition = transform.position;
			gridMaxBounds = new Bounds(transform.position, new Vector3(Size.x, Size.y, 0));
			CalculateGridSlots();
		}
	}

	void OnDrawGizmosSelected()
	{
		if (gridMaxBounds != new Bounds())
		{
			Util.DrawBounds(gridMaxBounds, Color.yellow);
		}


		if (gridSlots != null)
		{
			for (int i = 0; i < gridSlots.GetLength(1); i++)
			{
				for (int j = 0; j < gridSlots.GetLength(0); j++)
				{
					Util.DrawBounds(new Bounds(gridSlots [j, i], gridCellSize.size), Color.blue);
				}			
			}
		}
	}

	/// <summary>
	/// Example: a 10x6 area with 2x2 elements and a 0.5 margin gives 2.5-unit cells, so 4 columns
	/// times 2 rows makes 8.
	/// </summary>
	public static int CalculateGridCapacity(Vector2 gridSize, Vector2 margin, Vector2 elementSize)
	{
		Vector2 cellSize = elementSize + margin;
		return  ((int)(gridSize.x / cellSize [0])) * ((int)(gridSize.y / cellSize [1]));
	}

	void CalculateGridSlots()
	{
		// With no cell size set, the counts below would divide by zero, so the rebuild is skipped.
		if (GridCellSize == new Bounds())
		{
			return;
		}

		Vector2 cellSize = CalculateCellSize(elementMargin);
	
		int [] counts = new int [2] {
			(int)(gridMaxBounds.size.x / cellSize [0]),
			(int)(gridMaxBounds.size.y / cellSize [1])
		};

		// Leftover space is spread evenly. A width of 11 with 2.5-unit cells gives 4 columns and 1
		// unit left over, so each cell gains 0.25, and 4 cells of 2.75 span exactly 11.
		Vector2 margin = new Vector2((gridMaxBounds.size [0] - counts [0] * cellSize [0]) / counts [0], (gridMaxBounds.size [1] - counts [1] * cellSize [1]) / counts [1]);
		cellSize = CalculateCellSize(elementMargin + margin);
		// The first slot is the centre of the top-left cell, moved in depth by depthElementOffset
		// from the bounds centre.
		Vector3 start = new Vector3(gridMaxBounds.min.x + cellSize [0] / 2, gridMaxBounds.max.y - cellSize [1] / 2, gridMaxBounds.center.z + depthElementOffset);
					
		gridSlots = new Vector3[counts [0], counts [1]];
		for (int i = 0; i < gridSlots.GetLength(1); i++)
		{
			for (int j = 0; j < gridSlots.GetLength(0); j++)
			{
				gridSlots [j, i] = start + new Vector3(cellSize [0] * j, -cellSize [1] * i);
			}
		}
	}

	Vector2 CalculateCellSize(Vector2 margin)
	{
		return new Vector2(GridCellSize.size.x + margin.x, GridCellSize.size.y + margin.y);
	}
	#endregion

	#region Main methods

	public bool AddElement(GameObject boundsObject)
	{
		// An element takes the slot at its index in boundElements. Once capacity is reached,
		// further elements are only logged and are neither parented nor moved.
		if (GridCapacity > boundElements.Count)
		{
			boundElements.Add(boundsObject);
			boundsObject.transform.parent = transform;
			int [] coordinates = GetGridCoordinates(boundElements.Count - 1);
			boundsObject.transform.position = gridSlots [coordinates [0], coordinates [1]] + boundsObject.GetComponent<BoundsObject>().TransformOffset;
		}
		else
		{
			Debug.Log(name + " ♣♣♣♣♣ OVER CAPACITY");
		}
		return true;
	}

	/// <summary>
	/// Only empties the list, so objects keep their parent and position.
	/// </summary>
	public void Clear()
	{
		boundElements.Clear();
	}

	/// <summary>
	/// Row-major index: with 4 columns, element 5 maps to column 1, row 1.
	/// </summary>
	int [] GetGridCoordinates(int elementId)
	{
		int y = elementId / gridSlots.GetLength(0);
		int x = elementId - y * gridSlots.GetLength(0);
		return new [] {x, y};
	}

	#endregion
}
