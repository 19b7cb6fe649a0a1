// Stand-in for ex2D 1.x's exPlane/exSpriteBase: size, scale and bounding rect of a 2D sprite component, and the
// quad mesh it keeps in its MeshFilter (nothing is drawn).
using UnityEngine;

public class exSpriteBase : MonoBehaviour
{
    public float width = 1f;
    public float height = 1f;
    public Vector2 scale = Vector2.one;

    /// <summary>Local rect, centred on the object, of the scaled size.</summary>
    public Rect boundingRect
    {
        get
        {
            Vector2 size = Size();
            return new Rect(-size.x * 0.5f, -size.y * 0.5f, size.x, size.y);
        }
    }

    public MeshFilter meshFilter
    {
        get
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter == null)
            {
                filter = gameObject.AddComponent<MeshFilter>();
            }
            if (filter.sharedMesh == null)
            {
                filter.sharedMesh = new Mesh();
            }
            return filter;
        }
    }

    protected virtual Vector2 Size()
    {
        return new Vector2(width * scale.x, height * scale.y);
    }

    /// <summary>Each sprite gets its own mesh, also a copy made by Instantiate.</summary>
    void Awake()
    {
        if (GetComponent<MeshRenderer>() == null)
        {
            gameObject.AddComponent<MeshRenderer>();
        }
        meshFilter.sharedMesh = new Mesh();
    }

    /// <summary>ex2D commits pending changes at the end of each frame.</summary>
    void LateUpdate()
    {
        Commit();
    }

    public void Commit()
    {
        UpdateMesh(meshFilter.sharedMesh);
    }

    public void ForceUpdateMesh(Mesh mesh)
    {
        UpdateMesh(mesh);
    }

    /// <summary>Writes the bounding rect as a quad into the mesh, so renderer bounds follow the size.</summary>
    public void UpdateMesh(Mesh mesh)
    {
        if (mesh == null)
        {
            return;
        }
        Rect rect = boundingRect;
        mesh.vertices = new Vector3[]
        {
            new Vector3(rect.xMin, rect.yMin, 0f),
            new Vector3(rect.xMin, rect.yMax, 0f),
            new Vector3(rect.xMax, rect.yMax, 0f),
            new Vector3(rect.xMax, rect.yMin, 0f)
        };
        mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
    }
}
