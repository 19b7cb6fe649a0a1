// Stand-in for UnityEngine.Physics and QueryTriggerInteraction: queries against collider bounds, ignore settings, and the fixed step (bodies, messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public static class Physics
    {
        /// <summary>Two colliders whose bounds overlapped at the last step, with the bodies they had then.</summary>
        sealed class Pair
        {
            public Collider A, B;
            public Rigidbody BodyA, BodyB;
            public bool Trigger;
        }

        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static readonly int[] layerIgnores = new int[32];
        static readonly HashSet<long> ignoredPairs = new HashSet<long>();
        static Dictionary<long, Pair> pairs = new Dictionary<long, Pair>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        // ---- ignore settings ----

        public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            long key = Key(collider1, collider2);
            if (ignore) ignoredPairs.Add(key);
            else ignoredPairs.Remove(key);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore)
            {
                layerIgnores[layer1] |= 1 << layer2;
                layerIgnores[layer2] |= 1 << layer1;
            }
            else
            {
                layerIgnores[layer1] &= ~(1 << layer2);
                layerIgnores[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (layerIgnores[layer1] & (1 << layer2)) != 0; }

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        // ---- queries ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Cast(origin, direction, 0f, maxDistance, false, Filter(layerMask, queryTriggerInteraction)), out hitInfo);
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // Cast sorts its hits by distance, so these come back nearest first. Unity's
            // RaycastAll gives its hits in no set order.
            return Cast(origin, direction, 0f, maxDistance, false, Filter(layerMask, queryTriggerInteraction)).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude, layerMask, queryTriggerInteraction);
        }

        /// <summary>Colliders that the sphere overlaps at its start are not reported, as in the engine.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Cast(origin, direction, radius, maxDistance, false, Filter(layerMask, queryTriggerInteraction)), out hitInfo);
        }

        /// <summary>Colliders that the sphere overlaps at its start come first, at distance 0 with point zero.</summary>
        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(origin, direction, radius, maxDistance, true, Filter(layerMask, queryTriggerInteraction));
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++) results[i] = hits[i];
            return count;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Func<Collider, bool> accept = Filter(layerMask, queryTriggerInteraction);
            return QueryColliders().Where(c => accept(c) && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;
        }

        static Func<Collider, bool> Filter(int layerMask, QueryTriggerInteraction triggers)
        {
            bool hitTriggers = triggers == QueryTriggerInteraction.UseGlobal ? queriesHitTriggers : triggers == QueryTriggerInteraction.Collide;
            return c => (layerMask & (1 << c.gameObject.layer)) != 0 && (hitTriggers || !c.isTrigger);
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        /// <summary>Live colliders that queries and overlaps see (wheels take part only through their own ray).</summary>
        static List<Collider> QueryColliders()
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    Collider collider = c as Collider;
                    if (collider != null && !(collider is WheelCollider) && collider.IsLive) found.Add(collider);
                }
            }
            return found;
        }

        /// <summary>A ray (radius 0) or a sphere swept against every accepted collider's bounds, nearest first.</summary>
        internal static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, bool reportStartOverlaps, Func<Collider, bool> accept)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f) return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in QueryColliders())
            {
                RaycastHit hit;
                if (accept(c) && CastAgainst(c, origin, dir, radius, maxDistance, reportStartOverlaps, out hit)) hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        /// <summary>Slab test of a ray against the collider's bounds grown by the radius.</summary>
        internal static bool CastAgainst(Collider c, Vector3 origin, Vector3 dir, float radius, float maxDistance, bool reportStartOverlaps, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Bounds b = c.bounds;
            // Growing each side by the radius gives a larger box, not the rounded shape a sphere
            // really sweeps out. So near edges and corners a sphere cast hits where Unity's sweep
            // would miss. Example: a sphere of radius 1 swept along the diagonal straight at a box
            // corner is stopped by the grown corner, √3 ≈ 1.73 from the real corner, about 0.73
            // sooner than in Unity, where it stops 1 from it.
            Vector3 min = b.min - Vector3.one * radius, max = b.max + Vector3.one * radius;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(dir[i]) < 1e-9f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
                if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
                if (t1 > enter) { enter = t1; axis = i; }
                if (t2 < exit) exit = t2;
                if (enter > exit) return false;
            }
            if (exit < 0f || enter > maxDistance) return false;
            hit.m_Collider = c;
            if (enter < 0f)
            {
                if (!reportStartOverlaps) return false;
                hit.distance = 0f;
                hit.point = Vector3.zero;
                hit.normal = -dir;
                return true;
            }
            Vector3 normal = Vector3.zero;
            // The normal is always a world axis: the face through which the ray enters the grown
            // box, that is, the axis whose slab it enters last. Unity reports the surface normal
            // of the collider's true shape, so a hit on a rotated box or on a sphere or capsule
            // collider gets a different normal here.
            normal[axis] = dir[axis] > 0f ? -1f : 1f;
            hit.distance = enter;
            hit.normal = normal;
            hit.point = origin + dir * enter - normal * radius;
            return true;
        }

        // ---- the fixed step ----

        /// <summary>One physics step: moves the bodies, then sends the trigger and collision messages.</summary>
        internal static void Simulate(float dt)
        {
            List<Collider> colliders = new List<Collider>();
            List<WheelCollider> wheels = new List<WheelCollider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            List<Joint> joints = new List<Joint>();
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c.destroyed) continue;
                    if (c is Rigidbody) bodies.Add((Rigidbody)c);
                    else if (c is Joint) joints.Add((Joint)c);
                    else if (c is WheelCollider) { if (((Collider)c).enabled) wheels.Add((WheelCollider)c); }
                    else if (c is Collider && ((Collider)c).enabled) colliders.Add((Collider)c);
                }
            }

            foreach (WheelCollider w in wheels) w.Probe();
            foreach (Rigidbody body in bodies)
            {
                if (!body.IsLive) continue;
                body.Accelerate(dt);
                if (!body.IsDynamic || !body.IsAwake) continue;
                List<WheelCollider> own = wheels.Where(w => w.attachedRigidbody == body).ToList();
                WheelCollider.Drive(body, own, dt);
                body.Move(dt);
                WheelCollider.Hold(body, own);
            }
            foreach (WheelCollider w in wheels) w.Turn(dt);
            foreach (Joint j in joints) j.Follow(dt);

            Dictionary<long, Pair> now = FindPairs(colliders, joints);
            Dictionary<long, Pair> before = pairs;
            pairs = now;
            foreach (KeyValuePair<long, Pair> entry in now)
            {
                // Stay goes to every pair still overlapping, whether or not its bodies are asleep,
                // because FindPairs never looks at IsAwake. Unity sends no collision stay messages
                // for sleeping rigidbodies.
                string stage = before.ContainsKey(entry.Key) ? "Stay" : "Enter";
                Send(entry.Value, stage, true);
            }
            foreach (KeyValuePair<long, Pair> entry in before)
            {
                // A pair also leaves the set when one of its colliders is disabled, deactivated or
                // destroyed, and Exit is then still sent to whichever side Receives accepts. Unity
                // registers no exit when a collider inside a trigger is deactivated or destroyed.
                if (!now.ContainsKey(entry.Key)) Send(entry.Value, "Exit", false);
            }
            Separate(now.Values);
        }

        static Dictionary<long, Pair> FindPairs(List<Collider> colliders, List<Joint> joints)
        {
            int n = colliders.Count;
            Bounds[] bounds = new Bounds[n];
            Rigidbody[] owners = new Rigidbody[n];
            for (int i = 0; i < n; i++)
            {
                bounds[i] = colliders[i].bounds;
                owners[i] = colliders[i].attachedRigidbody;
            }
            Dictionary<long, Pair> found = new Dictionary<long, Pair>();
            for (int i = 0; i < n; i++)
            {
                if (owners[i] == null) continue;
                for (int j = 0; j < n; j++)
                {
                    // Each pair once: a pair of two bodies is taken from the lower index.
                    if (j == i || (owners[j] != null && j < i) || ReferenceEquals(owners[i], owners[j])) continue;
                    Collider a = colliders[i], b = colliders[j];
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    // Bodies joined by a joint never pair, whatever the joint's settings, because
                    // this Joint has no enableCollision setting. In Unity that setting is off by
                    // default but, when turned on, lets the two bodies collide.
                    if (joints.Any(joint => joint.Joins(owners[i], owners[j]))) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    long key = Key(a, b);
                    if (ignoredPairs.Contains(key)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && owners[i].isKinematic && (owners[j] == null || owners[j].isKinematic)) continue;
                    found[key] = new Pair { A = a, B = b, BodyA = owners[i], BodyB = owners[j], Trigger = trigger };
                }
            }
            return found;
        }

        static void Send(Pair pair, string stage, bool touching)
        {
            SendTo(pair.A, pair.BodyA, pair.B, pair.BodyB, stage, touching, pair.Trigger);
            SendTo(pair.B, pair.BodyB, pair.A, pair.BodyA, stage, touching, pair.Trigger);
        }

        /// <summary>Sends one side's message to its collider's object and to its body's object if that is another.</summary>
        static void SendTo(Collider self, Rigidbody selfBody, Collider other, Rigidbody otherBody, string stage, bool touching, bool trigger)
        {
            object arg;
            if (trigger)
            {
                arg = other;
            }
            else
            {
                Collision collision = new Collision { m_Collider = other, m_Rigidbody = otherBody };
                Vector3 selfVelocity = selfBody != null && !selfBody.destroyed ? selfBody.velocity : Vector3.zero;
                Vector3 otherVelocity = otherBody != null && !otherBody.destroyed ? otherBody.velocity : Vector3.zero;
                collision.m_RelativeVelocity = otherVelocity - selfVelocity;
                if (touching) collision.m_Contacts = new[] { Contact(self, other) };
                arg = collision;
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + stage;
            GameObject first = self.gameObject;
            if (Receives(first)) first.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (selfBody != null && !ReferenceEquals(selfBody.gameObject, first) && Receives(selfBody.gameObject))
            {
                selfBody.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        static bool Receives(GameObject go) { return !go.destroyed && go.activeInHierarchy; }

        /// <summary>One contact at the centre of the bounds' overlap, the normal along the axis of least depth.</summary>
        static ContactPoint Contact(Collider self, Collider other)
        {
            float depth;
            Vector3 normal, point;
            Overlap(self.bounds, other.bounds, out normal, out depth, out point);
            return new ContactPoint { m_Point = point, m_Normal = normal, m_ThisCollider = self, m_OtherCollider = other, m_Separation = -depth };
        }

        static void Overlap(Bounds self, Bounds other, out Vector3 normal, out float depth, out Vector3 point)
        {
            Vector3 lo = Vector3.Max(self.min, other.min), hi = Vector3.Min(self.max, other.max);
            point = (lo + hi) * 0.5f;
            normal = Vector3.up;
            depth = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float d = hi[i] - lo[i];
                if (d >= depth) continue;
                depth = d;
                normal = Vector3.zero;
                normal[i] = self.center[i] >= other.center[i] ? 1f : -1f;
            }
        }

        /// <summary>
        /// Not a solver: a moving body that overlaps a solid collider is put back out along the axis of least
        /// depth and loses its velocity into it, so that it rests on what it lands on.
        /// </summary>
        static void Separate(IEnumerable<Pair> touching)
        {
            Dictionary<Rigidbody, Vector3> pushes = new Dictionary<Rigidbody, Vector3>();
            foreach (Pair pair in touching)
            {
                if (pair.Trigger || !pair.A.IsLive || !pair.B.IsLive) continue;
                Vector3 normal, point;
                float depth;
                Overlap(pair.A.bounds, pair.B.bounds, out normal, out depth, out point);
                bool moveA = Movable(pair.BodyA), moveB = Movable(pair.BodyB);
                if (!moveA && !moveB) continue;
                float share = moveA && moveB ? 0.5f : 1f;
                if (moveA) Push(pushes, pair.BodyA, normal, depth * share);
                if (moveB) Push(pushes, pair.BodyB, -normal, depth * share);
            }
            foreach (KeyValuePair<Rigidbody, Vector3> push in pushes) push.Key.transform.position += push.Value;
        }

        static bool Movable(Rigidbody body) { return body != null && body.IsLive && body.IsDynamic; }

        static void Push(Dictionary<Rigidbody, Vector3> pushes, Rigidbody body, Vector3 normal, float depth)
        {
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0f) body.velocity = body.velocity - normal * into;
            Vector3 move = body.Constrain(normal * depth, RigidbodyConstraints.FreezePositionX);
            Vector3 sum;
            pushes.TryGetValue(body, out sum);
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(move[i]) > Mathf.Abs(sum[i])) sum[i] = move[i];
            }
            pushes[body] = sum;
        }

        internal static void Reset()
        {
            pairs = new Dictionary<long, Pair>();
            ignoredPairs.Clear();
            Array.Clear(layerIgnores, 0, layerIgnores.Length);
            gravity = new Vector3(0f, -9.81f, 0f);
            queriesHitTriggers = true;
            LayerMask.ResetNames();
        }
    }
}
