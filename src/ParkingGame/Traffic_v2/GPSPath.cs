/*
 * Draws the GPS route as a ribbon mesh with a fixed number of vertex pairs, one pair per path
 * point. Triangles and UVs are built once in Awake. Whenever TrafficGPS raises onPatchChanged,
 * UpdatePath only moves the vertices. With isMap the mesh is pushed to a CanvasRenderer in UI
 * space; otherwise it goes to the MeshFilter in world space. TrafficGPS.Instance must exist when
 * Awake runs.
 */
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
	public class GPSPath : MonoBehaviour
	{
		private CanvasRenderer _canvasRenderer;
		private MeshFilter _meshFilter;
		private Mesh _mesh;
		
		/// <summary>
		/// Holds a left and right edge vertex for each path point, in pairs (0,1), (2,3), and so
		/// on.
		/// </summary>
		public Vector3[] _vericles;

		/// <summary>
		/// Must be set before Awake, because the vertex and triangle arrays are sized from it then.
		/// </summary>
		public int chunkCount = 100;
		public float modifier = 0.5f;

		private System.Collections.Generic.List<UIVertex> _listVerticles;

		public Material pathMaterial;

		public bool isMap;

		private void Awake()
		{
			// Must come before CreateMesh, which assigns this array as the mesh vertices.
			_vericles = new Vector3[chunkCount * 2];
			CreateMesh();
			if (isMap)
			{
				_canvasRenderer = GetComponent<CanvasRenderer>();
			}
			else
			{
				_meshFilter = GetComponent<MeshFilter>();
				_meshFilter.mesh =_mesh;
			}
            TrafficGPS.Instance.onPatchChanged += UpdatePath;
		}

		private void CreateMesh()
		{
			_mesh = new Mesh();
			_mesh.name = "GPS path";
			_mesh.vertices = _vericles;
			// Each segment between two pairs is two triangles, or six indices; 100 chunks give 99
			// segments and 594 indices.
			var triangles = new int[(chunkCount - 1) * 6];
			var triangleIndex = 0;
			var vertexIndex = 0;
			for (var i = 0; i < chunkCount - 1; i++)
			{
				for (var c = 0; c < 1; c++)
				{
					// For pair base v this builds triangles (v, v+2, v+1) and (v+1, v+2, v+3),
					// e.g. (0,2,1) and (1,2,3) for the first segment.
					triangles[triangleIndex] = vertexIndex + 0;
					triangles[triangleIndex + 3] = triangles[triangleIndex + 2] = vertexIndex + 1;
					triangles[triangleIndex + 4] = triangles[triangleIndex + 1] = vertexIndex + 2;
					triangles[triangleIndex + 5] = vertexIndex + 2 + 1;
					triangleIndex += 6;
					// With the extra increment below, vertexIndex moves by 2 per segment, starting at the
					// next pair.
					vertexIndex++;
				}

				vertexIndex++;
			}

			// Corners repeat every four vertices; when the count is not a multiple of four, the
			// trailing vertices keep (0,0), e.g. the last two of ten.
			var uv = new Vector2[_vericles.Length];
			for (var i = 0; i < uv.Length; i += 4)
			{
				if (i + 3 < uv.Length)
				{
					uv[i] = new Vector2(0, 0);
					uv[i + 1] = new Vector2(1, 0);
					uv[i + 2] = new Vector2(0, 1);
					uv[i + 3] = new Vector2(1, 1);
				}
			}

			_mesh.uv = uv;
			_mesh.triangles = triangles;
			_mesh.RecalculateNormals();
		}

		private void UpdatePath()
		{
			// With fewer than two points, every vertex is zeroed, which collapses the mesh so
			// nothing is drawn.
			if (TrafficGPS.Instance.pathPointsPositions == null || TrafficGPS.Instance.pathPointsPositions.Count < 2)
				for (var i = 0; i < _vericles.Length; i++)
				{
					_vericles[i].x = 0;
					_vericles[i].y = 0;
					_vericles[i].z = 0;
				}
			else
			{
				Vector3 currentPathDir;
				Vector3 latestPathDir;
				var normal = Vector3.zero;
				float tmpAngle;
				var roadWidth = 3f;
				Vector3 dirPos;
				dirPos = TrafficGPS.Instance.pathPointsPositions[0] - TrafficGPS.Instance.pathPointsPositions[1];
				currentPathDir = dirPos.normalized;
				// Crossing with up keeps the offset horizontal; the first pair sits roadWidth to
				// each side of the start point.
				var perpendicular = Vector3.Cross(currentPathDir, Vector3.up);
				var vertexIndex = 0;
				_vericles[vertexIndex] = isMap ? TransformPosition(TrafficGPS.Instance.pathPointsPositions[0] - perpendicular * roadWidth) : TrafficGPS.Instance.pathPointsPositions[0] - perpendicular * roadWidth;
				_vericles[vertexIndex + 1] = isMap ? TransformPosition(TrafficGPS.Instance.pathPointsPositions[0] + perpendicular * roadWidth) : TrafficGPS.Instance.pathPointsPositions[0] + perpendicular * roadWidth;
				// Each pass places the pair for point i+1, stopping when the points run out or the
				// vertex array is nearly full.
				for (var i = 0;
					i < TrafficGPS.Instance.pathPointsPositions.Count - 1 && vertexIndex < 2 * chunkCount - 1;
					i++)
				{
					dirPos = TrafficGPS.Instance.pathPointsPositions[i] - TrafficGPS.Instance.pathPointsPositions[i + 1];
					currentPathDir = dirPos.normalized;
					// if we have latest point
					if ((i >= TrafficGPS.Instance.pathPointsPositions.Count - 2))
					{
						// For the final point the normal equals currentPathDir, so the end pair
						// lies square to the last segment.
						var nextPathDir = TrafficGPS.Instance.pathPointsPositions[i + 1] -
						                  TrafficGPS.Instance.pathPointsPositions[i];
						latestPathDir = nextPathDir.normalized;
						normal = latestPathDir * -1;
					}
					else
					{
						var nextPathDir = TrafficGPS.Instance.pathPointsPositions[i + 2] -
						                  TrafficGPS.Instance.pathPointsPositions[i + 1];
						latestPathDir = nextPathDir.normalized;
						// currentPathDir points back toward point i and latestPathDir forward
						// toward i+2. Their difference is perpendicular to their bisector, so the
						// cross below points along the corner's bisector.
						normal = currentPathDir + latestPathDir * -1;
						normal.Normalize();
					}

					perpendicular = Vector3.Cross(normal, Vector3.up);
					tmpAngle = Vector3.Angle(currentPathDir, latestPathDir) / 2 * Mathf.Deg2Rad;
					// Widens the corner so the ribbon keeps its width. On a straight run the angle
					// is 180°, half is 90° and the size is 3; at a 90° turn the size is 3/sin 45°
					// ≈ 4.24.
					var roadSize = roadWidth / Mathf.Sin(tmpAngle);
					vertexIndex += 2;
					if (vertexIndex + 1 < _vericles.Length)
					{
						_vericles[vertexIndex] = isMap ? TransformPosition(TrafficGPS.Instance.pathPointsPositions[i + 1] - perpendicular * roadSize) : TrafficGPS.Instance.pathPointsPositions[i + 1] - perpendicular * roadSize;
						_vericles[vertexIndex + 1] = isMap ? TransformPosition(TrafficGPS.Instance.pathPointsPositions[i + 1] + perpendicular * roadSize) : TrafficGPS.Instance.pathPointsPositions[i + 1] + perpendicular * roadSize;
					}
				}

				// collapse the unused vertices onto the last pair
				for (var i = vertexIndex + 2; i < 2 * chunkCount; i += 2)
				{
					// Duplicating the last pair makes every remaining quad zero-area, so the fixed
					// triangle list draws nothing past the end of the route.
					_vericles[i] = _vericles[vertexIndex];
					_vericles[i + 1] = _vericles[vertexIndex + 1];
				}
			}

			// Unity's Mesh.vertices setter copies the array, so edits to _vericles only reach the
			// mesh through this assignment. The bounds are recomputed for the new extents.
			_mesh.vertices = _vericles;
			_mesh.RecalculateBounds();
			// An inactive canvas is skipped here; OnEnable rebuilds it.
			if (isMap && gameObject.activeInHierarchy)
			{
				_canvasRenderer.Clear();
				_canvasRenderer.SetMaterial(pathMaterial, null);
				_canvasRenderer.SetMesh(_mesh);
			}
		}

		private void OnDisable()
		{
			if (isMap)
			{
				_canvasRenderer.Clear();
			}
		}

		private void OnEnable()
		{
			if (isMap && _vericles != null)
			{
				// Redraws the canvas content that OnDisable cleared.
				UpdatePath();
			}
		}

        /// <summary>
        /// Maps world X/Z into UI X/Y and drops height; (10, 5, 20) with modifier 0.5 becomes (5,
        /// 10, 0).
        /// </summary>
        private Vector3 TransformPosition(Vector3 pos)
        {
            var result = pos*modifier;
            result.y = result.z;
            result.z = 0;
            return result;
        }
	}
}
