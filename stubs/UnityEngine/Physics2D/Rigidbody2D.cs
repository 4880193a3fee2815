// Stand-in for UnityEngine.Rigidbody2D and ForceMode2D (Unity engine, not available here): a body
// that moves its transform by its velocity each fixed step, with gravity, forces, impulses, torque
// and drag; a dynamic body stops at static solid colliders (no friction, bounce or rotation
// solving).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public sealed class Rigidbody2D : Component
    {
        private float _mass = 1f;
        private float _drag;
        private float _angularDrag = 0.05f;
        private float _gravityScale = 1f;
        private bool _isKinematic;
        private bool _simulated = true;
        [NonSerialized] private Vector2 _velocity;
        [NonSerialized] private float _angularVelocity;
        [NonSerialized] private Vector2 _pendingForce;
        [NonSerialized] private float _pendingTorque;
        [NonSerialized] private bool _hasMoveTarget;
        [NonSerialized] private Vector2 _moveTarget;

        public Rigidbody2D()
        {
            PhysicsWorld.Hook();
        }

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        /// <summary>Degrees per second about the z axis.</summary>
        public float angularVelocity
        {
            get { return _angularVelocity; }
            set { _angularVelocity = value; }
        }

        public float mass
        {
            get { return _mass; }
            set { _mass = Math.Max(value, 0.0001f); }
        }

        public float drag
        {
            get { return _drag; }
            set { _drag = Math.Max(value, 0f); }
        }

        public float angularDrag
        {
            get { return _angularDrag; }
            set { _angularDrag = Math.Max(value, 0f); }
        }

        /// <summary>The share of Physics2D.gravity a dynamic body falls with.</summary>
        public float gravityScale
        {
            get { return _gravityScale; }
            set { _gravityScale = value; }
        }

        /// <summary>A kinematic body still moves by its velocity but ignores forces and drag, and
        /// has no collision messages with static or kinematic colliders.</summary>
        public bool isKinematic
        {
            get { return _isKinematic; }
            set { _isKinematic = value; }
        }

        /// <summary>False takes the body and its colliders out of the simulation and the
        /// queries.</summary>
        public bool simulated
        {
            get { return _simulated; }
            set { _simulated = value; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>Moves the body to the position at the next fixed step.</summary>
        public void MovePosition(Vector2 position)
        {
            _hasMoveTarget = true;
            _moveTarget = position;
        }

        /// <summary>Force: velocity += force / mass × dt at the next step; Impulse: velocity +=
        /// force / mass at once. A kinematic body ignores both.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (_isKinematic) return;
            if (mode == ForceMode2D.Impulse) _velocity += force / _mass;
            else _pendingForce += force;
        }

        /// <summary>The force at the centre plus the torque it has about the body's
        /// position.</summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
            var arm = position - this.position;
            AddTorque(arm.x * force.y - arm.y * force.x, mode);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (_isKinematic) return;
            if (mode == ForceMode2D.Impulse) _angularVelocity += torque / Inertia() * Mathf.Rad2Deg;
            else _pendingTorque += torque;
        }

        /// <summary>The rotational inertia of the body's own collider shape with the body's mass
        /// (a box m(w²+h²)/12, a circle mr²/2); a body without collider counts as a unit
        /// radius.</summary>
        private float Inertia()
        {
            var collider = GetComponent<Collider2D>();
            float inertia;
            if (collider == null) inertia = _mass;
            else if (collider.IsCircle) inertia = _mass * collider.Radius * collider.Radius * 0.5f;
            else
            {
                var half = collider.HalfExtents;
                inertia = _mass * (half.x * half.x + half.y * half.y) * 4f / 12f;
            }
            return Math.Max(inertia, 0.0001f);
        }

        /// <summary>A dynamic body moves along x, then along y, each as far as the static solid
        /// colliders let it; the velocity along an axis where it was stopped (resting on a floor,
        /// held by a wall) becomes zero.</summary>
        internal void Step(float dt, List<Collider2D> statics)
        {
            if (!_isKinematic)
            {
                _velocity += (_pendingForce / _mass + Physics2D.gravity * _gravityScale) * dt;
                _angularVelocity += _pendingTorque / Inertia() * Mathf.Rad2Deg * dt;
                _velocity *= 1f / (1f + _drag * dt);
                _angularVelocity *= 1f / (1f + _angularDrag * dt);
            }
            _pendingForce = Vector2.zero;
            _pendingTorque = 0f;
            var t = transform;
            var p = t.position;
            if (_hasMoveTarget && _isKinematic)
            {
                _hasMoveTarget = false;
                t.position = new Vector3(_moveTarget.x, _moveTarget.y, p.z);
            }
            else if (!_isKinematic)
            {
                // MovePosition takes a dynamic body towards its target as its velocity would:
                // static colliders stop it too.
                var move = _hasMoveTarget ? new Vector2(_moveTarget.x - p.x, _moveTarget.y - p.y) : _velocity * dt;
                _hasMoveTarget = false;
                var own = GetComponentsInChildren<Collider2D>().Where(c => c.IsLive && !c.isTrigger && c.attachedRigidbody == this).ToList();
                var dx = PhysicsWorld.Sweep(own, statics, 0, move.x);
                if (dx != move.x) _velocity.x = 0f;
                if (dx != 0f) t.position = new Vector3(p.x + dx, p.y, p.z);
                var dy = PhysicsWorld.Sweep(own, statics, 1, move.y);
                if (dy != move.y) _velocity.y = 0f;
                if (dy != 0f) t.position = new Vector3(p.x + dx, p.y + dy, p.z);
            }
            else if (_velocity.x != 0f || _velocity.y != 0f)
            {
                t.position = new Vector3(p.x + _velocity.x * dt, p.y + _velocity.y * dt, p.z);
            }
            if (_angularVelocity != 0f)
            {
                t.rotation = Quaternion.Euler(0f, 0f, _angularVelocity * dt) * t.rotation;
            }
        }
    }
}
