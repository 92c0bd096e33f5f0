// Stand-in for Unity's colliders (UnityEngine): box, sphere, capsule, mesh (its bounds) and CharacterController shapes that the casts in Physics test; no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_Disabled;
        internal List<Collider> m_Ignored = new List<Collider>();

        public bool enabled { get { return !m_Disabled; } set { m_Disabled = !value; } }
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>World-space box around the shape (empty when the collider is off, as in Unity).</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 a, b, c, s;
                float r;
                if (!IsLive) return new Bounds();
                if (GetCapsule(out a, out b, out r))
                {
                    Bounds bc = new Bounds(a, Vector3.zero);
                    bc.Encapsulate(b);
                    bc.Expand(2f * r);
                    return bc;
                }
                if (!GetBox(out c, out s)) return new Bounds(transform.position, Vector3.zero);
                Matrix4x4 m = transform.localToWorldMatrix;
                Bounds bb = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    bb.Encapsulate(m.MultiplyPoint3x4(c + Vector3.Scale(s * 0.5f, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f))));
                return bb;
            }
        }

        internal bool IsLive { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

        /// <summary>Shape as a box in the transform's local space (box, mesh).</summary>
        internal virtual bool GetBox(out Vector3 center, out Vector3 size) { center = size = Vector3.zero; return false; }
        /// <summary>Shape as a world-space segment swept by a radius (sphere, capsule, character controller).</summary>
        internal virtual bool GetCapsule(out Vector3 a, out Vector3 b, out float radius) { a = b = Vector3.zero; radius = 0f; return false; }

        internal static List<Collider> Live()
        {
            List<Collider> list = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = o as Collider;
                if (c != null && c.IsLive) list.Add(c);
            }
            return list;
        }

        /// <summary>Casts a sphere of the given radius (0: a ray) from o along the unit direction d.
        /// A shape the sphere already overlaps is missed, unless overlapHits and d goes into it (hit at 0).</summary>
        internal bool Cast(Vector3 o, Vector3 d, float radius, float maxDist, bool overlapHits, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 a, b, c, s, n, p;
            float r, t;
            if (GetCapsule(out a, out b, out r))
            {
                Vector3 q = ClosestOnSegment(o, a, b);
                if ((o - q).magnitude <= r + radius)
                {
                    n = (o - q).normalized;
                    if (!overlapHits || Vector3.Dot(n, d) >= 0f) return false;
                    t = 0f;
                }
                else
                {
                    if (!RayCapsule(o, d, a, b, r + radius, out t) || t > maxDist) return false;
                    Vector3 pc = o + d * t;
                    n = (pc - ClosestOnSegment(pc, a, b)).normalized;
                }
                p = o + d * t - n * radius;
            }
            else if (GetBox(out c, out s))
            {
                if (radius <= 0f && !overlapHits)
                {
                    if (!RayBox(o, d, c, s, out t, out n) || t > maxDist) return false;
                    p = o + d * t;
                }
                else
                {
                    // Sphere tracing: the step is the gap between the sphere and the box.
                    t = 0f;
                    for (int i = 0; ; i++)
                    {
                        if (i == 256 || t > maxDist) return false;
                        Vector3 pc = o + d * t;
                        p = BoxClosest(pc, c, s);
                        float gap = (pc - p).magnitude - radius;
                        if (gap > 1e-4f) { t += gap; continue; }
                        n = (pc - p).normalized;
                        if (n == Vector3.zero) n = -d;
                        if (i == 0 && (!overlapHits || Vector3.Dot(n, d) >= 0f)) return false;
                        break;
                    }
                }
            }
            else return false;
            hit.point = p;
            hit.normal = n;
            hit.distance = t;
            hit.m_Collider = this;
            return true;
        }

        private Vector3 BoxClosest(Vector3 p, Vector3 c, Vector3 s)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3 cw = m.MultiplyPoint3x4(c), q = cw, rel = p - cw;
            for (int i = 0; i < 3; i++)
            {
                Vector3 e = Vector3.zero;
                e[i] = 1f;
                Vector3 axis = m.MultiplyVector(e);
                float len = axis.magnitude;
                if (len < 1e-9f) continue;
                axis /= len;
                float h = Mathf.Abs(s[i]) * 0.5f * len;
                q += axis * Mathf.Clamp(Vector3.Dot(rel, axis), -h, h);
            }
            return q;
        }

        // Slab test in the collider's local space (scale included); t is kept by the affine map.
        private bool RayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 s, out float t, out Vector3 normal)
        {
            Matrix4x4 w = transform.worldToLocalMatrix;
            Vector3 lo = w.MultiplyPoint3x4(o) - c, ld = w.MultiplyVector(d);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0f;
            int axis = -1;
            t = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float h = Mathf.Abs(s[i]) * 0.5f;
                if (Mathf.Abs(ld[i]) < 1e-12f)
                {
                    if (Mathf.Abs(lo[i]) > h) return false;
                    continue;
                }
                float t1 = (-h - lo[i]) / ld[i], t2 = (h - lo[i]) / ld[i];
                float sg = ld[i] > 0f ? -1f : 1f;
                if (t1 > t2) { float k = t1; t1 = t2; t2 = k; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
                if (t2 < tmax) tmax = t2;
            }
            if (axis < 0 || tmin < 0f || tmin > tmax) return false;
            t = tmin;
            normal = (new Vector3(w[axis, 0], w[axis, 1], w[axis, 2]) * sign).normalized;
            return true;
        }

        internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            return len2 < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        // First entry of a ray (unit d, origin outside) into the union of an infinite cylinder part and two end spheres.
        private static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t)
        {
            t = float.PositiveInfinity;
            Vector3 ba = b - a, oa = o - a;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
            float k2 = baba - bard * bard;
            if (baba > 1e-12f && k2 > 1e-12f)
            {
                float k1 = baba * Vector3.Dot(oa, d) - baoa * bard;
                float k0 = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
                float h = k1 * k1 - k2 * k0;
                if (h >= 0f)
                {
                    float tc = (-k1 - Mathf.Sqrt(h)) / k2, y = baoa + tc * bard;
                    if (tc >= 0f && y > 0f && y < baba) t = tc;
                }
            }
            t = Mathf.Min(t, Mathf.Min(RaySphere(o, d, a, r), RaySphere(o, d, b, r)));
            return !float.IsInfinity(t);
        }

        private static float RaySphere(Vector3 o, Vector3 d, Vector3 c, float r)
        {
            Vector3 oc = o - c;
            float k = Vector3.Dot(oc, d), h = k * k - (Vector3.Dot(oc, oc) - r * r);
            if (h < 0f) return float.PositiveInfinity;
            float t = -k - Mathf.Sqrt(h);
            return t >= 0f ? t : float.PositiveInfinity;
        }

        // Segment of a capsule along a local axis (0 x, 1 y, 2 z), scaled the way Unity scales capsules.
        internal bool CapsuleShape(Vector3 center, float radius, float height, int direction, out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 sc = transform.lossyScale;
            sc = new Vector3(Mathf.Abs(sc.x), Mathf.Abs(sc.y), Mathf.Abs(sc.z));
            Vector3 axis = Vector3.zero;
            axis[direction] = 1f;
            r = radius * Mathf.Max(sc[(direction + 1) % 3], sc[(direction + 2) % 3]);
            float half = Mathf.Max(height * sc[direction] * 0.5f - r, 0f);
            Vector3 cw = transform.TransformPoint(center);
            axis = transform.rotation * axis;
            a = cw - axis * half;
            b = cw + axis * half;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override bool GetBox(out Vector3 c, out Vector3 s) { c = center; s = size; return true; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override bool GetCapsule(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 sc = transform.lossyScale;
            a = b = transform.TransformPoint(center);
            r = radius * Mathf.Max(Mathf.Abs(sc.x), Mathf.Max(Mathf.Abs(sc.y), Mathf.Abs(sc.z)));
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override bool GetCapsule(out Vector3 a, out Vector3 b, out float r) { return CapsuleShape(center, radius, height, direction, out a, out b, out r); }
    }

    /// <summary>Tested as the box of its mesh's bounds (the MeshFilter's mesh when none is set).</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        internal override bool GetBox(out Vector3 c, out Vector3 s)
        {
            Mesh m = sharedMesh;
            if (m == null)
            {
                MeshFilter f = GetComponent<MeshFilter>();
                if (f != null) m = f.sharedMesh;
            }
            c = m != null ? m.bounds.center : Vector3.zero;
            s = m != null ? m.bounds.size : Vector3.zero;
            return m != null;
        }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>
    /// Unity's ControllerColliderHit also carries moveDirection, moveLength, gameObject, transform
    /// and rigidbody. This one carries only the controller, collider, point and normal.
    /// </summary>
    public class ControllerColliderHit
    {
        internal ControllerColliderHit(CharacterController controller, RaycastHit hit) { this.controller = controller; collider = hit.collider; point = hit.point; normal = hit.normal; }
        public CharacterController controller { get; private set; }
        public Collider collider { get; private set; }
        public Vector3 point { get; private set; }
        public Vector3 normal { get; private set; }
    }

    /// <summary>A capsule along y. Move sweeps it against the solid colliders around it (other than its own
    /// hierarchy), stops at the first one, slides along it and records whether it stands on something.</summary>
    public class CharacterController : Collider
    {
        /// <summary>
        /// A fixed gap of 0.01 kept short of each hit. Unity's CharacterController has a settable
        /// skinWidth instead, 0.08 by default, and this controller has no such setting.
        /// </summary>
        private const float Skin = 0.01f;
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override bool GetCapsule(out Vector3 a, out Vector3 b, out float r) { return CapsuleShape(center, radius, height, 1, out a, out b, out r); }

        /// <summary>
        /// Unity's Move also climbs steps up to stepOffset and handles slopes by slopeLimit. This
        /// one has neither. Each hit stops the capsule and sets a flag from the hit normal's y:
        /// above 0.7 is Below, under -0.7 is Above, anything else is Sides. The rest of the motion
        /// is then projected onto the hit plane, for at most three sweeps.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            if (!IsLive) return flags;
            Vector3 start = transform.position;
            List<Collider> others = Live().FindAll(c => !c.isTrigger && !c.transform.IsChildOf(transform) && !Physics.Ignores(this, c));
            for (int i = 0; i < 3 && motion.sqrMagnitude > 1e-12f; i++)
            {
                float len = motion.magnitude;
                Vector3 dir = motion / len;
                RaycastHit hit;
                if (!Sweep(others, dir, len + Skin, out hit))
                {
                    transform.position += motion;
                    break;
                }
                float travel = Mathf.Clamp(hit.distance - Skin, 0f, len);
                transform.position += dir * travel;
                flags |= hit.normal.y > 0.7f ? CollisionFlags.Below : hit.normal.y < -0.7f ? CollisionFlags.Above : CollisionFlags.Sides;
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit(this, hit), SendMessageOptions.DontRequireReceiver);
                motion = Vector3.ProjectOnPlane(dir * (len - travel), hit.normal);
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            if (Time.deltaTime > 0f) velocity = (transform.position - start) / Time.deltaTime;
            return flags;
        }

        // The capsule is swept as its two end spheres and its middle sphere; the nearest hit wins.
        private bool Sweep(List<Collider> others, Vector3 dir, float dist, out RaycastHit best)
        {
            Vector3 a, b;
            float r;
            GetCapsule(out a, out b, out r);
            best = new RaycastHit();
            bool any = false;
            foreach (Collider c in others)
                foreach (Vector3 o in new[] { a, b, (a + b) * 0.5f })
                {
                    RaycastHit h;
                    if (c.Cast(o, dir, r, dist, true, out h) && (!any || h.distance < best.distance)) { best = h; any = true; }
                }
            return any;
        }
    }
}
