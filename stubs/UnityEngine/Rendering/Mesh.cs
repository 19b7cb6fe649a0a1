// Stand-in for UnityEngine.Mesh and MeshFilter: vertex data kept as arrays, with real bounds and normals.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] verticesField = new Vector3[0];
        Vector3[] normalsField = new Vector3[0];
        Color[] colorsField = new Color[0];
        Vector2[] uvField = new Vector2[0];
        int[] trianglesField = new int[0];

        public Mesh() { }

        internal Mesh Copy()
        {
            Mesh copy = new Mesh();
            copy.name = name;
            copy.verticesField = (Vector3[])verticesField.Clone();
            copy.normalsField = (Vector3[])normalsField.Clone();
            copy.colorsField = (Color[])colorsField.Clone();
            copy.uvField = (Vector2[])uvField.Clone();
            copy.trianglesField = (int[])trianglesField.Clone();
            copy.bounds = bounds;
            return copy;
        }

        // Like Unity, the arrays are copied in and out.
        public Vector3[] vertices { get { return (Vector3[])verticesField.Clone(); } set { verticesField = Copy(value); } }
        public Vector3[] normals { get { return (Vector3[])normalsField.Clone(); } set { normalsField = Copy(value); } }
        public Color[] colors { get { return (Color[])colorsField.Clone(); } set { colorsField = Copy(value); } }
        public Vector2[] uv { get { return (Vector2[])uvField.Clone(); } set { uvField = Copy(value); } }

        /// <summary>Setting the triangles recalculates the bounds, as in Unity.</summary>
        public int[] triangles
        {
            get { return (int[])trianglesField.Clone(); }
            // Indices are stored without a range check, whereas Unity rejects triangles that
            // reference vertices past the vertex array.
            set { trianglesField = Copy(value); RecalculateBounds(); }
        }

        public int vertexCount { get { return verticesField.Length; } }

        public Bounds bounds { get; set; }

        static T[] Copy<T>(T[] source) { return source == null ? new T[0] : (T[])source.Clone(); }

        public void Clear()
        {
            verticesField = new Vector3[0];
            normalsField = new Vector3[0];
            colorsField = new Color[0];
            uvField = new Vector2[0];
            trianglesField = new int[0];
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (verticesField.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Vector3 min = verticesField[0], max = verticesField[0];
            foreach (Vector3 v in verticesField)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            bounds = b;
        }

        /// <summary>Smooth normals: each vertex gets the normalized sum of its triangles' face normals.</summary>
        public void RecalculateNormals()
        {
            Vector3[] result = new Vector3[verticesField.Length];
            for (int i = 0; i + 2 < trianglesField.Length; i += 3)
            {
                int a = trianglesField[i], b = trianglesField[i + 1], c = trianglesField[i + 2];
                if (a >= result.Length || b >= result.Length || c >= result.Length) continue;
                Vector3 face = Vector3.Cross(verticesField[b] - verticesField[a], verticesField[c] - verticesField[a]);
                result[a] += face;
                result[b] += face;
                result[c] += face;
            }
            for (int i = 0; i < result.Length; i++) result[i] = result[i].normalized;
            normalsField = result;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh sharedMeshField;
        [NonSerialized] bool meshInstanced; // a clone makes its own copy again

        public Mesh sharedMesh
        {
            get { return sharedMeshField; }
            set { sharedMeshField = value; meshInstanced = false; }
        }

        /// <summary>Like Unity, the first read makes this filter its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (!meshInstanced)
                {
                    Mesh copy = sharedMeshField != null ? sharedMeshField.Copy() : new Mesh();
                    if (sharedMeshField != null) copy.name = sharedMeshField.name + " Instance";
                    sharedMeshField = copy;
                    meshInstanced = true;
                }
                return sharedMeshField;
            }
            set
            {
                sharedMeshField = value;
                meshInstanced = true;
            }
        }
    }
}
