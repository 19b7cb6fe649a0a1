// Stand-in for UnityEngine.Material and Shader: a shader reference, a render queue and named properties; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Shaders and materials hold only names, a render queue and property values, and nothing is
    /// drawn; Find creates and caches a shader for any non-null name, unlike Unity, which returns
    /// null when no shader has that name.
    /// </summary>
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

        Shader() { }
        Shader(string name) { this.name = name; }

        /// <summary>
        /// Always true in this stub, whereas Unity reports whether the shader can run on the
        /// current graphics hardware.
        /// </summary>
        public bool isSupported { get { return true; } }

        /// <summary>Unity's Geometry queue; the stand-in's shaders all use it.</summary>
        public int renderQueue { get { return 2000; } }

        /// <summary>A placeholder shader with that name, the same object for the same name.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader shader;
            if (!byName.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader(name);
                byName[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        // A list of structs (not a dictionary) so that Instantiate copies the values instead of sharing them.
        struct Property
        {
            public string Name;
            public int Kind;
            public Vector4 Vector;
            public float Number;
            public Texture Texture;
        }

        const int VectorKind = 0;
        const int FloatKind = 1;
        const int TextureKind = 2;

        List<Property> properties = new List<Property>();
        int renderQueueField = -1;

        Material() { }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            shader = source.shader;
            renderQueueField = source.renderQueueField;
            properties = new List<Property>(source.properties);
        }

        public Shader shader { get; set; }

        /// <summary>The shader's queue unless set.</summary>
        public int renderQueue
        {
            get { return renderQueueField >= 0 ? renderQueueField : (shader != null ? shader.renderQueue : 2000); }
            set { renderQueueField = value; }
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>True once the property has a value (set by the code, or by the host when it builds the material).</summary>
        public bool HasProperty(string propertyName) { return IndexOf(propertyName, -1) >= 0; }

        public void SetColor(string propertyName, Color value) { Set(propertyName, VectorKind, value, 0f, null); }
        public Color GetColor(string propertyName) { int i = IndexOf(propertyName, VectorKind); return i >= 0 ? (Color)properties[i].Vector : new Color(0f, 0f, 0f, 0f); }
        public void SetVector(string propertyName, Vector4 value) { Set(propertyName, VectorKind, value, 0f, null); }
        public Vector4 GetVector(string propertyName) { int i = IndexOf(propertyName, VectorKind); return i >= 0 ? properties[i].Vector : Vector4.zero; }
        public void SetFloat(string propertyName, float value) { Set(propertyName, FloatKind, Vector4.zero, value, null); }
        public float GetFloat(string propertyName) { int i = IndexOf(propertyName, FloatKind); return i >= 0 ? properties[i].Number : 0f; }
        public void SetTexture(string propertyName, Texture value) { Set(propertyName, TextureKind, Vector4.zero, 0f, value); }
        public Texture GetTexture(string propertyName) { int i = IndexOf(propertyName, TextureKind); return i >= 0 ? properties[i].Texture : null; }

        int IndexOf(string propertyName, int kind)
        {
            for (int i = 0; i < properties.Count; i++)
            {
                if (properties[i].Name == propertyName && (kind < 0 || properties[i].Kind == kind)) return i;
            }
            return -1;
        }

        void Set(string propertyName, int kind, Vector4 vector, float number, Texture texture)
        {
            Property p = new Property { Name = propertyName, Kind = kind, Vector = vector, Number = number, Texture = texture };
            int i = IndexOf(propertyName, kind);
            if (i >= 0) properties[i] = p;
            else properties.Add(p);
        }
    }
}
