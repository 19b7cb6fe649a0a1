// Stand-in for UnityEngine.CharacterController: src only declares fields of this type.
using System;

namespace UnityEngine
{
    public class CharacterController : Collider
    {
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = Vector3.zero;
            s = new Vector3(1f, 2f, 1f);
        }
    }
}
