// Stand-in for UnityEngine.Collider2D, BoxCollider2D and CircleCollider2D (Unity engine, not
// available here): axis-aligned boxes and circles (rotation is ignored) whose size, radius and
// offset follow the transform's position and scale.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        private bool _isTrigger;
        private Vector2 _offset;
        private PhysicsMaterial2D _sharedMaterial;

        protected Collider2D()
        {
            PhysicsWorld.Hook();
        }

        public bool isTrigger
        {
            get { return _isTrigger; }
            set { _isTrigger = value; }
        }

        public Vector2 offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        public PhysicsMaterial2D sharedMaterial
        {
            get { return _sharedMaterial; }
            set { _sharedMaterial = value; }
        }

        /// <summary>The Rigidbody2D on this object or the nearest parent, as in Unity; none while
        /// the collider is disabled or its object inactive (it is then off the body).</summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return IsLive ? GetComponentInParent<Rigidbody2D>() : null; }
        }

        /// <summary>The world box around the shape; empty when the collider is disabled or its
        /// object inactive, as in Unity.</summary>
        public Bounds bounds
        {
            get
            {
                if (!IsLive) return new Bounds(Vector3.zero, Vector3.zero);
                var half = HalfExtents;
                var center = Center;
                return new Bounds(new Vector3(center.x, center.y, transform.position.z), new Vector3(half.x * 2f, half.y * 2f, 0f));
            }
        }

        /// <summary>Enabled, on an active object and not destroyed.</summary>
        internal bool IsLive
        {
            get { return !_destroyed && enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        /// <summary>World centre: the position plus the offset scaled by the lossy scale.</summary>
        internal Vector2 Center
        {
            get
            {
                var p = transform.position;
                var s = transform.lossyScale;
                return new Vector2(p.x + _offset.x * s.x, p.y + _offset.y * s.y);
            }
        }

        /// <summary>Half the world width and height of the shape's box.</summary>
        internal abstract Vector2 HalfExtents { get; }

        /// <summary>The world radius for a circle; negative for a box.</summary>
        internal virtual float Radius
        {
            get { return -1f; }
        }

        internal bool IsCircle
        {
            get { return Radius >= 0f; }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        private Vector2 _size = Vector2.one;

        public Vector2 size
        {
            get { return _size; }
            set { _size = value; }
        }

        internal override Vector2 HalfExtents
        {
            get
            {
                var s = transform.lossyScale;
                return new Vector2(Math.Abs(_size.x * s.x) * 0.5f, Math.Abs(_size.y * s.y) * 0.5f);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        private float _radius = 0.5f;

        public float radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        /// <summary>The radius times the larger of the absolute x and y scale.</summary>
        internal override float Radius
        {
            get
            {
                var s = transform.lossyScale;
                return Math.Abs(_radius) * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override Vector2 HalfExtents
        {
            get
            {
                var r = Radius;
                return new Vector2(r, r);
            }
        }
    }

    /// <summary>A friction/bounce asset; the stand-in solves no contacts, so it only carries its
    /// name.</summary>
    public class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D()
        {
        }

        public PhysicsMaterial2D(string name)
        {
            this.name = name;
        }
    }
}
