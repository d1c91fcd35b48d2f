// Stand-in of Unity's physics (colliders, rigidbodies, joints, collisions, raycasts): 3D bodies hold the values set and
// overlapping 3D collider bounds send OnTriggerEnter; 2D bodies move by gravity, forces and velocity without turning or bouncing,
// and overlapping box and circle bounds send the trigger and collision messages; raycasts hit collider bounds (2D: boxes and circles).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.localScale));
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        // World bounds that 2D raycasts test (z ignored); null for shapes that rays don't hit.
        internal virtual Bounds? area => null;
        internal Vector3 centre => transform.position + (Vector3)offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Bounds? area => new Bounds(centre, Vector3.Scale(size, transform.localScale));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Bounds? area
        {
            get { Vector3 s = transform.localScale; return new Bounds(centre, Vector3.one * 2f * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y))); }
        }
    }

    public class PolygonCollider2D : Collider2D { }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public void AddForce(Vector3 force) { }
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
    }

    public class Rigidbody2D : Component
    {
        Vector2 force;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }
        // Nothing turns: the force acts as if at the centre.
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) => AddForce(force, mode);

        // A kinematic body keeps its velocity; a dynamic one also falls and takes the forces added since the last step.
        internal void Integrate(float dt)
        {
            if (!isKinematic) velocity += (Physics2D.gravity + force / mass) * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Joint : Component
    {
        public Vector3 connectedAnchor { get; set; }
    }
    public class Joint2D : Behaviour { }
    public class HingeJoint2D : Joint2D { }

    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 point) { this.point = point; }
        public Vector2 point { get; }
    }

    // One contact, at the centre of the overlap.
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Vector2 point) { this.collider = collider; contacts = new[] { new ContactPoint2D(point) }; }
        public Collider2D collider { get; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public ContactPoint2D[] contacts { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; }
        public Collider collider { get; }
        public Transform transform => collider != null ? collider.transform : null;
        internal RaycastHit(Vector3 point, Collider collider) { this.point = point; this.collider = collider; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
        internal RaycastHit2D(Collider2D collider) { this.collider = collider; }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> s_Triggering = new HashSet<(Collider, Collider)>();

        // The 3D step, run before the 2D one (3D bodies move only as the scripts move them): pairs that began overlapping, with a
        // trigger on either side, a body on one side and none shared, get OnTriggerEnter with the other collider.
        internal static void Simulate()
        {
            if (Object.FindObjectsOfType<Rigidbody>().Length == 0 && s_Triggering.Count == 0) return;
            var colliders = new List<(Collider collider, Bounds area, Rigidbody body)>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c.enabled) colliders.Add((c, c.bounds, c.GetComponentInParent<Rigidbody>()));
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if ((a.collider.isTrigger || b.collider.isTrigger) && (a.body != null || b.body != null) && a.body != b.body
                        && a.area.Intersects2D(b.area) && a.area.min.z <= b.area.max.z && b.area.min.z <= a.area.max.z) touching.Add((a.collider, b.collider));
                }
            foreach (var (a, b) in touching)
                if (!s_Triggering.Contains((a, b))) { Physics2D.Deliver(a, b, "OnTriggerEnter", b); Physics2D.Deliver(b, a, "OnTriggerEnter", a); }
            s_Triggering = touching;
        }

        internal static void Reset() => s_Triggering.Clear();

        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity);

        // The nearest enabled collider whose bounds the ray enters within maxDistance; as in Unity, not one the ray starts inside.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float nearest = maxDistance;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                float t;
                if (c.enabled && Entry(ray.origin, ray.direction, c.bounds, 3, out t) && t > 0f && t <= nearest)
                {
                    nearest = t;
                    hit = new RaycastHit(ray.origin + ray.direction * t, c);
                }
            }
            return hit.collider != null;
        }

        // Slab test over the first axes: the distance (in direction units) at which the ray enters b, negative when it starts inside.
        internal static bool Entry(Vector3 o, Vector3 d, Bounds b, int axes, out float t)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 min = b.min, max = b.max;
            for (int i = 0; i < axes; i++)
            {
                float oi = At(o, i), di = At(d, i);
                if (di == 0f)
                {
                    if (oi < At(min, i) || oi > At(max, i)) { t = 0f; return false; }
                    continue;
                }
                float t1 = (At(min, i) - oi) / di, t2 = (At(max, i) - oi) / di;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            t = near;
            return far >= Mathf.Max(near, 0f);
        }

        static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    public static class Physics2D
    {
        internal static readonly Vector2 gravity = new Vector2(0f, -9.81f);
        static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => s_Touching.Clear();

        // One physics step after FixedUpdate: bodies move, then pairs that began or stopped overlapping get Enter or Exit
        // (OnTrigger…2D with the other collider when either is a trigger, else OnCollision…2D); as in Unity, a pair needs a
        // body on one side and none shared.
        internal static void Simulate(float dt)
        {
            Rigidbody2D[] bodies = Object.FindObjectsOfType<Rigidbody2D>();
            if (bodies.Length == 0 && s_Touching.Count == 0) return;
            foreach (var body in bodies) body.Integrate(dt);
            // Each collider's bounds and body, found once per step.
            var colliders = new List<(Collider2D collider, Bounds area, Rigidbody2D body)>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && c.area.HasValue) colliders.Add((c, c.area.Value, c.GetComponentInParent<Rigidbody2D>()));
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if ((a.body != null || b.body != null) && a.body != b.body && a.area.Intersects2D(b.area)) touching.Add((a.collider, b.collider));
                }
            foreach (var pair in touching) if (!s_Touching.Contains(pair)) Contact(pair.Item1, pair.Item2, "Enter");
            foreach (var pair in s_Touching) if (!touching.Contains(pair) && pair.Item1 != null && pair.Item2 != null) Contact(pair.Item1, pair.Item2, "Exit");
            s_Touching = touching;
        }

        internal static bool Intersects2D(this Bounds a, Bounds b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;

        static void Contact(Collider2D a, Collider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Bounds p = a.area.Value, q = b.area.Value;
            Vector2 point = new Vector2(Mathf.Max(p.min.x, q.min.x) + Mathf.Min(p.max.x, q.max.x), Mathf.Max(p.min.y, q.min.y) + Mathf.Min(p.max.y, q.max.y)) / 2f;
            Deliver(a, b, trigger ? "OnTrigger" + phase + "2D" : "OnCollision" + phase + "2D", trigger ? (object)b : new Collision2D(b, point));
            Deliver(b, a, trigger ? "OnTrigger" + phase + "2D" : "OnCollision" + phase + "2D", trigger ? (object)a : new Collision2D(a, point));
        }

        internal static void Deliver(Component self, Component other, string message, object arg)
        {
            if (self == null || !self.gameObject.activeInHierarchy) return;
            foreach (var mb in self.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled) EngineLoop.Send(mb, message, arg, true);
        }

        // The first enabled box or circle collider along the ray (a zero direction: the one under the point); one containing the origin is hit at once.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction);
            return hits.Length > 0 ? hits[0] : default;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            var hits = new List<KeyValuePair<float, Collider2D>>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                float t;
                if (c.enabled && c.area.HasValue && Physics.Entry(origin, direction, c.area.Value, 2, out t))
                    hits.Add(new KeyValuePair<float, Collider2D>(Mathf.Max(t, 0f), c));
            }
            hits.Sort((a, b) => a.Key.CompareTo(b.Key));
            return hits.ConvertAll(h => new RaycastHit2D(h.Value)).ToArray();
        }
    }
}
