// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture: named blank images with a size; no pixels.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Sized blank textures. Unlike Unity's pool, GetTemporary always builds a new RenderTexture
    /// and ReleaseTemporary destroys it at once.
    /// </summary>
    public class Texture : Object
    {
        protected int widthField;
        protected int heightField;

        protected Texture() { }

        public int width { get { return widthField; } }
        public int height { get { return heightField; } }
    }

    public class Texture2D : Texture
    {
        Texture2D() { }

        public Texture2D(int width, int height)
        {
            widthField = width;
            heightField = height;
        }
    }

    public class RenderTexture : Texture
    {
        RenderTexture() { }

        public RenderTexture(int width, int height, int depth)
        {
            widthField = width;
            heightField = height;
            this.depth = depth;
        }

        public int depth { get; set; }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) DestroyImmediate(temp); }
    }
}
