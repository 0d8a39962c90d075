// Stand-in for the game engine (2D physics): bodies and colliders keep their settings; nothing is simulated.
// Contacts come from the host: it builds a Collision2D and calls SendMessage("OnCollisionEnter2D", collision).
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1 }
    public enum CollisionDetectionMode2D { Continuous = 1 }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        /// <summary>Velocity changes by force / mass x fixed delta time.</summary>
        public void AddForce(Vector2 force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            velocity += force / (mass > 0f ? mass : 1f) * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Collider : Component
    {
    }

    /// <summary>A contact as the engine reports it to the object hit: the other collider.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D other) { collider = other; }

        public Collider2D collider { get; set; }
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Collider2D collider { get; set; }
    }

    /// <summary>No simulation: queries hit nothing.</summary>
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => default;
    }
}
