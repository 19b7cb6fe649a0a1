// Stand-in for UnityEngine.Renderer and MeshRenderer: enabled, materials (shared, or instanced on first read like Unity) and world bounds.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] sharedMaterialsField = new Material[0];
        [NonSerialized] bool[] instanced = new bool[0]; // a clone makes its own copies again

        public bool enabled { get; set; } = true;

        /// <summary>Nothing is culled: an enabled renderer on an active object counts as visible.</summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return sharedMaterialsField.Length > 0 ? sharedMaterialsField[0] : null; }
            set
            {
                if (sharedMaterialsField.Length == 0) sharedMaterials = new[] { value };
                else
                {
                    sharedMaterialsField[0] = value;
                    Instanced()[0] = false;
                }
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])sharedMaterialsField.Clone(); }
            set
            {
                sharedMaterialsField = value == null ? new Material[0] : (Material[])value.Clone();
                instanced = new bool[sharedMaterialsField.Length];
            }
        }

        /// <summary>The first material, copied for this renderer on first read (a renderer with none gets a blank one).</summary>
        public Material material
        {
            get
            {
                if (sharedMaterialsField.Length == 0) sharedMaterials = new Material[1];
                return Instance(0);
            }
            set
            {
                sharedMaterial = value;
                Instanced()[0] = true;
            }
        }

        /// <summary>All materials, each copied for this renderer on first read.</summary>
        public Material[] materials
        {
            get
            {
                Material[] result = new Material[sharedMaterialsField.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Instance(i);
                return result;
            }
            set
            {
                sharedMaterials = value;
                for (int i = 0; i < instanced.Length; i++) instanced[i] = true;
            }
        }

        bool[] Instanced()
        {
            if (instanced == null || instanced.Length != sharedMaterialsField.Length)
            {
                bool[] resized = new bool[sharedMaterialsField.Length];
                if (instanced != null) Array.Copy(instanced, resized, Math.Min(instanced.Length, resized.Length));
                instanced = resized;
            }
            return instanced;
        }

        Material Instance(int index)
        {
            bool[] flags = Instanced();
            if (!flags[index] || sharedMaterialsField[index] == null)
            {
                Material shared = sharedMaterialsField[index];
                Material copy = shared != null ? new Material(shared) : new Material(Shader.Find("Standard")) { name = "Default-Material" };
                copy.name = copy.name + " (Instance)";
                sharedMaterialsField[index] = copy;
                flags[index] = true;
            }
            return sharedMaterialsField[index];
        }

        /// <summary>
        /// World bounds: the MeshFilter's mesh bounds put through the transform, or, without a mesh, an empty box at the
        /// transform's position.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 min = local.min, max = local.max;
                Bounds world = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                    world.Encapsulate(m.MultiplyPoint3x4(corner));
                }
                return world;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
