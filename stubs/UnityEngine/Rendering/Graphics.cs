// Stand-in for UnityEngine.Graphics: Blit copies nothing (there are no pixels).
using System;

namespace UnityEngine
{
    public sealed class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
