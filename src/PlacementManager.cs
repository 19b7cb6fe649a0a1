/*
 * Lazily created singleton that turns a ScreenEdgePosition into a position at the camera's visible
 * edge. Half the height comes from the orthographic size, and half the width from that size times
 * the ratio of the longer to the shorter screen side. It relays DragObserver.InstanceLoaded as
 * CameraLoaded, so components started before a camera exists can wait and place themselves later.
 * SetScreenEdgePosition computes the position and writes it to the transform.
 */
using UnityEngine;
using ParkingGame;
using ParkingGame.Cameras;
using System;

//this class provides means to place items regarding to the current screen area
public class PlacementManager
{
	#region Private components

	Vector2 screenWorldSize;
	static PlacementManager instance;
	#endregion

    #region Events

    public event Action CameraLoaded;

    #endregion

	#region Accessors

	public static PlacementManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PlacementManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Prefers the DragObserver camera when that instance exists, and otherwise falls back to
	/// Camera.main.
	/// </summary>
	public Camera Cam
	{
		get
		{
            if(DragObserver.Instance != null)
                return DragObserver.Instance.Cam;

            return Camera.main;
		}
	}

	/// <summary>
	/// Width and height are the larger and smaller screen sides, so the aspect ratio is computed as
	/// landscape whatever the orientation.
	/// </summary>
	public static float ScreenWidth
	{
		get
		{
			return Mathf.Max(Screen.width, Screen.height);
		}
	}

	public static float ScreenHeight
	{
		get
		{
			return Mathf.Min(Screen.width, Screen.height);
		}
	}

	public Vector2 ScreenWorldSize
	{
		get
		{
			// Zero marks the value as not yet computed. It is computed on first read from the
			// camera at that time, and later camera or screen changes are not picked up.
			if (screenWorldSize == Vector2.zero)
			{
				screenWorldSize.y = Cam.orthographicSize * 2;
				screenWorldSize.x = (screenWorldSize.y) * ScreenWidth / ScreenHeight;
			}
			return screenWorldSize;
		}
	}

	#endregion

    #region Setup methods

    /// <summary>
    /// Creating the instance subscribes to DragObserver loading, which in turn raises CameraLoaded.
    /// </summary>
    PlacementManager() {
        DragObserver.InstanceLoaded += HandleInstanceLoaded;
    }

    void HandleInstanceLoaded() {
        OnCameraLoaded();
    }

	/// <summary>
	/// Gets the screen edge position and returns the world position based on the edge and the object bounds
	/// </summary>
	public Vector3 GetScreenEdgePosition(ScreenEdgePosition screenEdgePosition, Transform transform, Vector3 originPosition, Bounds bounds, Vector2 margin, bool localPosition, bool insideScreen)
	{
		Vector2 relativeDirection = GetRelativeDirection(screenEdgePosition);

		//scale the relative distance from the object position and it's origin (it's pivot) to move the object accordingly to it's pivot position
		Vector3 pivotOffset = Vector2.Scale(transform.position - bounds.center, Vector2.Scale(relativeDirection, relativeDirection));

		Vector3 screenWorldPosition = originPosition;

			float cameraSize = Cam.orthographicSize;
			float halfWidth = cameraSize * (ScreenWidth / ScreenHeight);
		// Example: orthographic size 5 on a 1920x1080 screen gives a halfWidth of about 8.89.
		// TopRight with 2x1 bounds and a 0.5 margin puts x at camera x + 7.39 and y at camera y +
		// 4.
		screenWorldPosition[0] = SetupAxisPlacement(originPosition, margin, bounds.size, halfWidth, 0, relativeDirection, localPosition, insideScreen);
		screenWorldPosition[1] = SetupAxisPlacement(originPosition, margin, bounds.size, cameraSize, 1, relativeDirection, localPosition, insideScreen);

		// The offset was scaled by the squared direction, so it applies only on the placed axes.
		// Its z is dropped by the Vector2 conversion, so depth is unchanged.
		screenWorldPosition += pivotOffset;
		return screenWorldPosition;
	}

	public Vector3 SetScreenEdgePosition(ScreenEdgePosition screenEdgePosition, Transform transform, Bounds bounds, Vector2 margin, bool localPosition)
	{
		Vector3 originPosition = transform.position;
		if (localPosition)
			originPosition = transform.localPosition;

		originPosition = GetScreenEdgePosition(screenEdgePosition, transform, originPosition, bounds, margin, localPosition, true);
		
		if (localPosition)
			transform.localPosition = originPosition;
		else
			transform.position = originPosition;

		return originPosition;
	}

	#endregion

	#region Positioning calculation
	float SetupAxisPlacement(Vector3 originPosition, Vector2 margin, Vector2 size, float screenWorldSize, int axis, Vector2 direction, bool localPosition, bool insideScreen)
	{
		// An axis with zero direction keeps its origin value, so Top moves only y.
		float ax = originPosition[axis];
		float marginAxis = margin[axis];
		//build the distance to the start of the screen edge
		if (direction[axis] != 0)
		{
			float distance = screenWorldSize;
			// Inside placement pulls the object in by half its size plus the margin so it sits
			// fully on screen. Otherwise it is pushed the same distance past the edge.
			if (insideScreen)
				distance -= size[axis] / 2 + marginAxis;
			else
				distance += size[axis] / 2 + marginAxis;

			ax = CalculateBasePosition(localPosition)[axis] + direction[axis] * distance;
		}
		return ax;
	}

	Vector3 CalculateBasePosition(bool localPosition)
	{
		Vector3 originPosition = Cam.transform.position;
		if (localPosition)
		{
			// Local placement measures from the parent's origin instead of from the camera
			// position.
			originPosition = Vector3.zero;
		}
		return originPosition;
	}

	public Vector3 TransformPoint(Vector3 localPosition)
	{
		return Cam.transform.TransformPoint(localPosition);
	}
	#endregion

	#region Setup methods

	public Vector2 GetRelativeDirection(ScreenEdgePosition screenEdgePosition)
	{
		// Values not listed keep a zero direction, which leaves both axes at their origin.
		Vector2 direction = Vector2.zero;
		switch (screenEdgePosition)
		{
			case ScreenEdgePosition.TopLeft:
				direction.x = -1;
				direction.y = 1;
				break;
			case ScreenEdgePosition.TopRight:
				direction.x = 1;
				direction.y = 1;
				break;

			case ScreenEdgePosition.BottomLeft:
				direction.x = -1;
				direction.y = -1;
				break;

			case ScreenEdgePosition.BottomRight:
				direction.x = 1;
				direction.y = -1;
				break;

			case ScreenEdgePosition.Top:
				direction.x = 0;
				direction.y = 1;
				break;

			case ScreenEdgePosition.Bottom:
				direction.x = 0;
				direction.y = -1;
				break;

			case ScreenEdgePosition.Left:
				direction.x = -1;
				direction.y = 0;
				break;

			case ScreenEdgePosition.Right:
				direction.x = 1;
				direction.y = 0;
				break;
			default:
				break;
		}

		return direction;
	}

	public ScreenEdgePosition GetOppositeEdge(ScreenEdgePosition edge)
	{
		switch (edge)
		{
			case ScreenEdgePosition.TopLeft:
				return ScreenEdgePosition.BottomRight;
			case ScreenEdgePosition.TopRight:
				return ScreenEdgePosition.BottomLeft;
			case ScreenEdgePosition.BottomLeft:
				return ScreenEdgePosition.TopRight;
			case ScreenEdgePosition.BottomRight:
				return ScreenEdgePosition.TopLeft;
			case ScreenEdgePosition.Top:
				return ScreenEdgePosition.Bottom;
			case ScreenEdgePosition.Bottom:
				return ScreenEdgePosition.Top;
			case ScreenEdgePosition.Left:
				return ScreenEdgePosition.Right;
			case ScreenEdgePosition.Right:
				return ScreenEdgePosition.Left;
			default:
				return (ScreenEdgePosition)(-1);
		}

	}

	void OnCameraLoaded()
	{
		if (CameraLoaded != null)
		{
			CameraLoaded();
		}
	}

	#endregion
}
