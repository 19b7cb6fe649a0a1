// Stand-in for UnityEngine.CanvasRenderer and UIVertex: keeps the mesh and material it is given; draws nothing.
using System;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    /// <summary>
    /// Only keeps references; Unity's renderer draws the mesh on its canvas.
    /// </summary>
    public sealed class CanvasRenderer : Component
    {
        Mesh meshField;
        Material materialField;
        Texture textureField;

        public void SetMesh(Mesh mesh) { meshField = mesh; }

        public void SetMaterial(Material material, Texture texture)
        {
            materialField = material;
            textureField = texture;
        }

        public Material GetMaterial() { return materialField; }

        public void Clear()
        {
            meshField = null;
            materialField = null;
            textureField = null;
        }
    }
}
