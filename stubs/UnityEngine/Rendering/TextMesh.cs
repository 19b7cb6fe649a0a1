// Stand-in for UnityEngine.TextMesh: the text it would show.
using System;

namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
