// Stand-in for the UnityEngine.UI namespace: src imports it but uses none of its types, so it only has to exist.
using System;

namespace UnityEngine.UI
{
    internal static class NamespaceMarker
    {
    }
}
