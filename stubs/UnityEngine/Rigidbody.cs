// Stand-in for Unity's Rigidbody, joints and collision records (UnityEngine): forces change the velocity by Unity's formulas and a plain Euler step moves non-kinematic bodies; contacts are not simulated (the host delivers Collision messages).
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

    public class Rigidbody : Component
    {
        private Vector3 m_Acceleration, m_AngularAcceleration, m_MovePosition;
        private Quaternion m_MoveRotation;
        private bool m_HasMovePosition, m_HasMoveRotation;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { Apply(force, mode, false); }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { Apply(transform.rotation * force, mode, false); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { Apply(torque, mode, true); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            Apply(force, mode, false);
            // The torque arm starts at the center of the combined collider bounds, or at the
            // transform position when no live attached collider exists; Unity instead weights each
            // collider's own mass properties.
            Apply(Vector3.Cross(position - CenterOfMass(), force), mode, true);
        }

        /// <summary>Moves the body at the next physics step (end of this frame here).</summary>
        public void MovePosition(Vector3 position) { m_MovePosition = position; m_HasMovePosition = true; }
        public void MoveRotation(Quaternion rot) { m_MoveRotation = rot; m_HasMoveRotation = true; }

        /// <summary>Bodies never fall asleep here, so there is nothing to wake.</summary>
        public void WakeUp() { }

        // Force/Acceleration act over the next step; Impulse/VelocityChange change the velocity at once.
        private void Apply(Vector3 v, ForceMode mode, bool angular)
        {
            if (isKinematic) return;
            Vector3 inv = angular ? InverseInertia() : Vector3.one / mass;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) v = Vector3.Scale(v, inv);
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
            {
                if (angular) m_AngularAcceleration += v; else m_Acceleration += v;
            }
            else if (angular) angularVelocity += v;
            else velocity += v;
        }

        private Vector3 CenterOfMass()
        {
            Bounds b;
            return ColliderBounds(out b) ? b.center : transform.position;
        }

        // Inertia of a solid box filling the colliders' bounds.
        private Vector3 InverseInertia()
        {
            Bounds b;
            // Unity builds the inertia tensor from the collider shapes in the body's own axes;
            // this stub uses the world-aligned bounds box and scales torque per world axis, so one
            // torque can spin a rotated body differently.
            Vector3 s = ColliderBounds(out b) ? b.size : Vector3.one;
            Vector3 i = new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) * (mass / 12f);
            return new Vector3(1f / Mathf.Max(i.x, 1e-6f), 1f / Mathf.Max(i.y, 1e-6f), 1f / Mathf.Max(i.z, 1e-6f));
        }

        private bool ColliderBounds(out Bounds b)
        {
            b = new Bounds();
            bool any = false;
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (c.attachedRigidbody != this || !c.IsLive) continue;
                if (any) b.Encapsulate(c.bounds); else b = c.bounds;
                any = true;
            }
            return any;
        }

        internal override void InternalUpdate(float deltaTime)
        {
            // Unity advances bodies in fixed steps of Time.fixedDeltaTime, possibly several per
            // frame; this stub takes a single step of the given deltaTime, so motion depends on
            // frame length.
            if (m_HasMovePosition) transform.position = m_MovePosition;
            if (m_HasMoveRotation) transform.rotation = m_MoveRotation;
            m_HasMovePosition = m_HasMoveRotation = false;
            Vector3 acc = m_Acceleration, angAcc = m_AngularAcceleration;
            m_Acceleration = m_AngularAcceleration = Vector3.zero;
            if (isKinematic || deltaTime <= 0f) return;
            if (useGravity) acc += Physics.gravity;
            Vector3 v = (velocity + acc * deltaTime) * Mathf.Clamp01(1f - drag * deltaTime);
            Vector3 w = (angularVelocity + angAcc * deltaTime) * Mathf.Clamp01(1f - angularDrag * deltaTime);
            w = Vector3.ClampMagnitude(w, Physics.maxAngularVelocity);
            RigidbodyConstraints k = constraints;
            for (int i = 0; i < 3; i++)
            {
                if ((k & (RigidbodyConstraints)(2 << i)) != 0) v[i] = 0f;
                if ((k & (RigidbodyConstraints)(16 << i)) != 0) w[i] = 0f;
            }
            velocity = v;
            angularVelocity = w;
            transform.position += v * deltaTime;
            float angle = w.magnitude * deltaTime * Mathf.Rad2Deg;
            if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, w.normalized) * transform.rotation;
        }
    }

    /// <summary>What OnCollisionEnter/Stay/Exit receive; the host builds it when it reports a contact.</summary>
    public class Collision
    {
        public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts ?? new ContactPoint[0];
        }

        public Collider collider { get; private set; }
        public Vector3 relativeVelocity { get; private set; }
        public ContactPoint[] contacts { get; private set; }
    }

    public struct ContactPoint
    {
        public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
        {
            this.point = point;
            this.normal = normal;
            this.thisCollider = thisCollider;
            this.otherCollider = otherCollider;
        }

        public Vector3 point { get; private set; }
        public Vector3 normal { get; private set; }
        public Collider thisCollider { get; private set; }
        public Collider otherCollider { get; private set; }
    }

    /// <summary>Joints only exist as components here (nothing is simulated).</summary>
    public class Joint : Component { }

    public class HingeJoint : Joint { }
}
