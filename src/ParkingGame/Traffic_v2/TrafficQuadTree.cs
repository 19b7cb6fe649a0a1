using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	/// <summary>
	/// Quad tree of traffic points, split on the ground plane (x and z), for finding the points
	/// near a position.
	/// </summary>
	public class TrafficQuadTree
	{
		private const int Capacity = 8;
		private const float MinSize = 1f;

		private Bounds _bounds;
		private List<TrafficPointData> _points = new List<TrafficPointData>();
		private TrafficQuadTree[] _children;

		public TrafficQuadTree(Bounds bounds)
		{
			_bounds = bounds;
		}

		public bool Insert(TrafficPointData point)
		{
			if (!_bounds.Contains(point.cachedGlobalPosition))
				return false;

			// A node smaller than MinSize keeps every point it gets, so equal points never split
			// it without end.
			if (_children == null && (_points.Count < Capacity || _bounds.size.x < MinSize))
			{
				_points.Add(point);
				return true;
			}

			if (_children == null)
				Subdivide();

			for (int i = 0; i < _children.Length; i++)
			{
				if (_children[i].Insert(point))
					return true;
			}
			return false;
		}

		public void QueryRange(Bounds range, ref List<TrafficPointData> result)
		{
			if (!_bounds.Intersects(range))
				return;

			for (int i = 0; i < _points.Count; i++)
			{
				if (range.Contains(_points[i].cachedGlobalPosition))
					result.Add(_points[i]);
			}

			if (_children == null)
				return;

			for (int i = 0; i < _children.Length; i++)
			{
				_children[i].QueryRange(range, ref result);
			}
		}

		/// <summary>
		/// Four children of half the width and depth and the full height; the node's points move
		/// down into them.
		/// </summary>
		private void Subdivide()
		{
			Vector3 size = new Vector3(_bounds.size.x / 2f, _bounds.size.y, _bounds.size.z / 2f);
			Vector3 quarter = new Vector3(size.x / 2f, 0, size.z / 2f);
			_children = new TrafficQuadTree[4];
			_children[0] = new TrafficQuadTree(new Bounds(_bounds.center + new Vector3(-quarter.x, 0, -quarter.z), size));
			_children[1] = new TrafficQuadTree(new Bounds(_bounds.center + new Vector3(quarter.x, 0, -quarter.z), size));
			_children[2] = new TrafficQuadTree(new Bounds(_bounds.center + new Vector3(-quarter.x, 0, quarter.z), size));
			_children[3] = new TrafficQuadTree(new Bounds(_bounds.center + new Vector3(quarter.x, 0, quarter.z), size));

			List<TrafficPointData> points = _points;
			_points = new List<TrafficPointData>();
			for (int i = 0; i < points.Count; i++)
			{
				Insert(points[i]);
			}
		}
	}
}
