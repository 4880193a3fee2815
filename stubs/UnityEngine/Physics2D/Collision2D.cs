// Stand-in for UnityEngine.Collision2D and RaycastHit2D (Unity engine, not available here): what
// a collision message and a ray query report.
namespace UnityEngine
{
    /// <summary>One side's view of a collision: collider is the other side's collider,
    /// otherCollider this side's own.</summary>
    public class Collision2D
    {
        private readonly Collider2D _collider;
        private readonly Collider2D _otherCollider;
        private readonly Rigidbody2D _rigidbody;
        private readonly Rigidbody2D _otherRigidbody;
        private readonly Vector2 _relativeVelocity;

        internal Collision2D(Collider2D collider, Collider2D otherCollider, Rigidbody2D rigidbody, Rigidbody2D otherRigidbody, Vector2 relativeVelocity)
        {
            _collider = collider;
            _otherCollider = otherCollider;
            _rigidbody = rigidbody;
            _otherRigidbody = otherRigidbody;
            _relativeVelocity = relativeVelocity;
        }

        public Collider2D collider
        {
            get { return _collider; }
        }

        public Collider2D otherCollider
        {
            get { return _otherCollider; }
        }

        public Rigidbody2D rigidbody
        {
            get { return _rigidbody; }
        }

        public Rigidbody2D otherRigidbody
        {
            get { return _otherRigidbody; }
        }

        /// <summary>The other side's velocity relative to this side's.</summary>
        public Vector2 relativeVelocity
        {
            get { return _relativeVelocity; }
        }

        /// <summary>The other side's body object, or its collider's object without a body (as in
        /// Unity).</summary>
        public GameObject gameObject
        {
            get
            {
                if (_rigidbody != null) return _rigidbody.gameObject;
                return _collider != null ? _collider.gameObject : null;
            }
        }

        public Transform transform
        {
            get
            {
                var go = gameObject;
                return go != null ? go.transform : null;
            }
        }
    }

    public struct RaycastHit2D
    {
        private Collider2D _collider;
        private Vector2 _point;
        private Vector2 _normal;
        private float _distance;
        private float _fraction;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
        {
            _collider = collider;
            _point = point;
            _normal = normal;
            _distance = distance;
            _fraction = fraction;
        }

        public Collider2D collider
        {
            get { return _collider; }
        }

        public Vector2 point
        {
            get { return _point; }
        }

        public Vector2 normal
        {
            get { return _normal; }
        }

        public float distance
        {
            get { return _distance; }
        }

        /// <summary>The distance as a fraction of the ray's length (0 for an endless ray).</summary>
        public float fraction
        {
            get { return _fraction; }
        }

        public Rigidbody2D rigidbody
        {
            get { return _collider != null ? _collider.attachedRigidbody : null; }
        }

        /// <summary>The body's transform when the collider has one, else the collider's (as in
        /// Unity).</summary>
        public Transform transform
        {
            get
            {
                var body = rigidbody;
                if (body != null) return body.transform;
                return _collider != null ? _collider.transform : null;
            }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit._collider != null;
        }
    }
}
