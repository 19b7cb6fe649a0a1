// Stand-in for UnityEngine.Joint and HingeJoint as a tow bar: after each physics step the joint's body is turned
// about its up axis to trail its origin behind the connected body's anchor, and moved so that its own anchor meets
// it; the two bodies do not collide.
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor;
        public Vector3 connectedAnchor;

        internal bool Joins(Rigidbody a, Rigidbody b)
        {
            Rigidbody body = GetComponent<Rigidbody>();
            return connectedBody != null && body != null && (a == connectedBody && b == body || b == connectedBody && a == body);
        }

        internal void Follow(float dt)
        {
            Rigidbody body = GetComponent<Rigidbody>();
            if (connectedBody == null || body == null) return;
            Vector3 hitch = connectedBody.transform.TransformPoint(connectedAnchor);
            Vector3 up = connectedBody.transform.up;
            Vector3 along = Vector3.ProjectOnPlane(hitch - transform.position, up);
            Vector3 before = transform.position;
            if (along.sqrMagnitude > 0.0001f) transform.rotation = Quaternion.LookRotation(along, up);
            transform.position = hitch - transform.rotation * anchor;
            body.velocity = (transform.position - before) / dt;
            body.angularVelocity = Vector3.zero;
        }
    }

    public class HingeJoint : Joint
    {
    }
}
