// Stand-in for the engine's physics (UnityEngine): axis-aligned colliders, gravity, resting contacts, trigger/collision messages, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base collider. Shapes are axis-aligned boxes in world space; rotation is ignored.</summary>
    public class Collider : Component
    {
        public bool isTrigger;

        public Collider() { Physics._colliders.Add(this); }

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual void GetWorldBounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void GetWorldBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            min = c - half; max = c + half;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        [NonSerialized] private Vector3 _velocity;
        [NonSerialized] private Vector3 _angularVelocity;
        public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }
        public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; } }   // kept, not integrated (colliders ignore rotation)
        [NonSerialized] internal float _dy, _push;                            // this frame's vertical move and rest correction

        public Rigidbody() { Physics._bodies.Add(this); }
    }

    /// <summary>What one side of a collision learns about the other side.</summary>
    public class Collision
    {
        /// <summary>
        /// Only the other collider is filled in; Unity's Collision also carries contact points,
        /// relative velocity, impulse and the other object's Rigidbody.
        /// </summary>
        private Collider _collider;
        public Collider collider { get { return _collider; } internal set { _collider = value; } }
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Only collider and distance are set; Unity's RaycastHit also gives the hit point, the
        /// surface normal and more.
        /// </summary>
        private Collider _collider;
        private float _distance;
        public Collider collider { get { return _collider; } internal set { _collider = value; } }
        public float distance { get { return _distance; } internal set { _distance = value; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        internal static readonly List<Collider> _colliders = new List<Collider>();
        internal static readonly List<Rigidbody> _bodies = new List<Rigidbody>();
        static readonly bool[,] _ignore = new bool[32, 32];
        const float Eps = 1e-3f;   // contact margin: bodies resting on a surface count as touching

        struct Entry { public Collider c; public Rigidbody rb; public Vector3 min, max; public int layer; public bool trigger, hasRb, dynamic; }
        static Entry[] _entries = new Entry[256];
        static int _count;
        static float[] _keys = new float[256];   // min x per entry, sorted together with _order
        static int[] _order = new int[256];
        static readonly List<KeyValuePair<int, int>> _candidates = new List<KeyValuePair<int, int>>();   // entry index pairs
        static Dictionary<long, KeyValuePair<Collider, Collider>> _triggers = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        static Dictionary<long, KeyValuePair<Collider, Collider>> _triggersNow = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        static HashSet<long> _collisions = new HashSet<long>(), _collisionsNow = new HashSet<long>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            // Layer numbers are masked into 0..31 here, whereas Unity reports an error for layers
            // outside that range.
            _ignore[layer1 & 31, layer2 & 31] = ignore;
            _ignore[layer2 & 31, layer1 & 31] = ignore;
        }

        static bool Live(Collider c) => c != null && c.gameObject != null && c.gameObject.activeInHierarchy;

        /// <summary>Every active collider whose box the segment crosses (triggers included), nearest first.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity)
        {
            var hits = new List<RaycastHit>();
            Vector3 d = direction.normalized;
            _colliders.RemoveAll(c => c == null);
            foreach (var c in _colliders)
            {
                // Colliders on every layer are tested; Unity's default layer mask leaves out the
                // Ignore Raycast layer.
                if (!Live(c)) continue;
                Vector3 min, max;
                float n0, f0, n1, f1, n2, f2;
                c.GetWorldBounds(out min, out max);
                if (Slab(origin.x, d.x, min.x, max.x, out n0, out f0) && Slab(origin.y, d.y, min.y, max.y, out n1, out f1)
                    && Slab(origin.z, d.z, min.z, max.z, out n2, out f2))
                {
                    // Clamping tIn to 0 makes a box that contains the origin a hit at distance 0,
                    // whereas Unity does not report colliders that a ray starts inside. The sort
                    // below puts hits nearest first, while Unity leaves the order of RaycastAll
                    // results undefined.
                    float tIn = Math.Max(0f, Math.Max(n0, Math.Max(n1, n2))), tOut = Math.Min(f0, Math.Min(f1, f2));
                    if (tIn <= tOut && tIn <= maxDistance)
                        hits.Add(new RaycastHit { collider = c, distance = tIn });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static bool Slab(float o, float d, float min, float max, out float tNear, out float tFar)
        {
            if (Math.Abs(d) < 1e-8f) { tNear = float.NegativeInfinity; tFar = float.PositiveInfinity; return o >= min && o <= max; }
            float t1 = (min - o) / d, t2 = (max - o) / d;
            tNear = Math.Min(t1, t2); tFar = Math.Max(t1, t2);
            return true;
        }

        /// <summary>One physics step: move bodies, rest them on surfaces, then send contact messages.</summary>
        internal static void Simulate(float dt)
        {
            // 1. Integrate non-kinematic bodies.
            _bodies.RemoveAll(b => b == null || b.gameObject == null);
            foreach (var rb in _bodies)
            {
                rb._dy = rb._push = 0f;
                if (rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
                // Every active non-kinematic body falls here; Unity also checks
                // Rigidbody.useGravity, which this stub does not have.
                rb.velocity += gravity * dt;
                Vector3 move = rb.velocity * dt;
                if (move.sqrMagnitude > 0f) rb.transform.position += move;
                rb._dy = move.y;
            }

            // 2. Collect colliders with their world boxes, sorted by min x (sort and sweep).
            _colliders.RemoveAll(c => c == null || c.gameObject == null);
            _count = 0;
            foreach (var c in _colliders)
            {
                if (!Live(c)) continue;
                if (_count == _entries.Length) { Array.Resize(ref _entries, _count * 2); Array.Resize(ref _keys, _count * 2); Array.Resize(ref _order, _count * 2); }
                ref Entry e = ref _entries[_count];
                e.c = c; e.rb = BodyOf(c); e.layer = c.gameObject.layer & 31; e.trigger = c.isTrigger;
                e.hasRb = e.rb != null;
                e.dynamic = e.hasRb && !e.rb.isKinematic;
                c.GetWorldBounds(out e.min, out e.max);
                _keys[_count] = e.min.x;
                _order[_count] = _count++;
            }
            Array.Sort(_keys, _order, 0, _count);

            _candidates.Clear();
            for (int i = 0; i < _count; i++)
            {
                ref Entry a = ref _entries[_order[i]];
                for (int j = i + 1; j < _count && _keys[j] <= a.max.x + Eps; j++)
                {
                    ref Entry b = ref _entries[_order[j]];
                    if (!a.hasRb && !b.hasRb || ReferenceEquals(a.rb, b.rb)) continue;
                    if (Overlap(a, b)) _candidates.Add(new KeyValuePair<int, int>(_order[i], _order[j]));
                }
            }

            // 3. Rest falling bodies on top of the solid colliders they sank into.
            foreach (var pair in _candidates)
            {
                int i = pair.Key, j = pair.Value;
                RestOn(ref _entries[i], ref _entries[j]);
                RestOn(ref _entries[j], ref _entries[i]);
            }
            foreach (var rb in _bodies)
            {
                if (rb._push <= 0f) continue;
                rb.transform.position += new Vector3(0f, rb._push, 0f);
                Vector3 v = rb.velocity;
                if (v.y < 0f) rb.velocity = new Vector3(v.x, 0f, v.z);
            }
            for (int i = 0; i < _count; i++)
            {
                ref Entry e = ref _entries[i];
                if (e.hasRb && e.rb._push > 0f) { e.min.y += e.rb._push; e.max.y += e.rb._push; }
            }

            // 4. Contacts: trigger enter/stay, collision enter.
            foreach (var pair in _candidates)
            {
                int i = pair.Key, j = pair.Value;
                Entry a = _entries[i], b = _entries[j];
                if (!Overlap(a, b)) continue;
                long ia = (uint)a.c.GetInstanceID(), ib = (uint)b.c.GetInstanceID();
                long key = ia < ib ? (ia << 32) | ib : (ib << 32) | ia;
                // Pairs on layers ignored with IgnoreLayerCollision still get trigger messages
                // here, whereas in Unity the layer collision settings suppress trigger messages
                // too.
                if (a.trigger || b.trigger)
                {
                    _triggersNow[key] = new KeyValuePair<Collider, Collider>(a.c, b.c);
                    if (!_triggers.ContainsKey(key)) { Send(a, "OnTriggerEnter", b.c); Send(b, "OnTriggerEnter", a.c); }
                    Send(a, "OnTriggerStay", b.c); Send(b, "OnTriggerStay", a.c);
                }
                else if ((a.dynamic || b.dynamic) && !_ignore[a.layer, b.layer])
                {
                    // Only OnCollisionEnter is sent for solid pairs; Unity also sends
                    // OnCollisionStay and OnCollisionExit.
                    _collisionsNow.Add(key);
                    if (!_collisions.Contains(key))
                    {
                        Send(a, "OnCollisionEnter", new Collision { collider = b.c });
                        Send(b, "OnCollisionEnter", new Collision { collider = a.c });
                    }
                }
            }

            // 5. Trigger exits for pairs that stopped overlapping (a disabled or destroyed side just drops the pair).
            foreach (var kv in _triggers)
            {
                Collider a = kv.Value.Key, b = kv.Value.Value;
                if (_triggersNow.ContainsKey(kv.Key) || !Live(a) || !Live(b)) continue;
                Send(a, a.attachedRigidbody, "OnTriggerExit", b);
                Send(b, b.attachedRigidbody, "OnTriggerExit", a);
            }
            var triggers = _triggers;
            _triggers = _triggersNow;
            _triggersNow = triggers;
            _triggersNow.Clear();
            var collisions = _collisions;
            _collisions = _collisionsNow;
            _collisionsNow = collisions;
            _collisionsNow.Clear();
        }

        /// <summary>attachedRigidbody for a collider known to be active (so its parents are too).</summary>
        static Rigidbody BodyOf(Collider c)
        {
            for (Transform t = c.transform; t is not null; t = t.parent)
                if (t.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
            return null;
        }

        static bool Overlap(in Entry a, in Entry b) =>
            a.min.x <= b.max.x + Eps && b.min.x <= a.max.x + Eps &&
            a.min.y <= b.max.y + Eps && b.min.y <= a.max.y + Eps &&
            a.min.z <= b.max.z + Eps && b.min.z <= a.max.z + Eps;

        /// <summary>If body's collider sank into other's box from above (its centre was above the top), lift it onto the top.</summary>
        static void RestOn(ref Entry body, ref Entry other)
        {
            // Only an upward lift out of a surface below is applied; sideways or upward overlaps
            // stay in place, whereas Unity's solver pushes bodies apart in any direction and also
            // moves the other body.
            if (!body.dynamic || body.trigger || other.trigger || _ignore[body.layer, other.layer]) return;
            if (other.rb != null)   // skip colliders inside the body's own hierarchy
                for (Transform t = other.c.transform; t != null; t = t.parent)
                    if (t == body.rb.transform) return;
            float top = other.max.y, centreBefore = (body.min.y + body.max.y) * 0.5f - body.rb._dy;
            if (body.min.y < top && centreBefore >= top - Eps && body.min.x < other.max.x && other.min.x < body.max.x
                && body.min.z < other.max.z && other.min.z < body.max.z)
                body.rb._push = Math.Max(body.rb._push, top - body.min.y);
        }

        static void Send(in Entry self, string message, object arg) => Send(self.c, self.rb, message, arg);
        static void Send(Collider self, Rigidbody rb, string message, object arg)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            go.SendMessageInternal(message, arg);
            if (rb != null && rb.gameObject != go) rb.gameObject.SendMessageInternal(message, arg);
        }
    }
}
