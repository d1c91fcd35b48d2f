// Stand-in of Unity's physics (colliders, rigidbodies, joints, collisions, raycasts): holds the values set; nothing moves, collides or is hit by a ray.
namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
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
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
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
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { }
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) { }
    }

    public class Joint : Component
    {
        public Vector3 connectedAnchor { get; set; }
    }
    public class Joint2D : Behaviour { }
    public class HingeJoint2D : Joint2D { }

    public struct ContactPoint2D
    {
        public Vector2 point { get; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public ContactPoint2D[] contacts { get; } = new ContactPoint2D[0];
    }

    public struct RaycastHit
    {
        public Vector3 point { get; }
        public Collider collider { get; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) { hit = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = default; return false; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => default;
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => new RaycastHit2D[0];
    }
}
