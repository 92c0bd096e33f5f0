// Stand-in for Unity's Physics (UnityEngine): ray and sphere casts against the colliders' shapes, the ignore rules and the global settings; no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
    }

    public class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static readonly uint[] s_IgnoredLayers = new uint[32];

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static float bounceThreshold { get; set; } = 2f;
        public static float sleepVelocity { get; set; } = 0.15f;
        public static float sleepAngularVelocity { get; set; } = 0.14f;
        public static float maxAngularVelocity { get; set; } = 7f;
        public static float minPenetrationForPenalty { get; set; } = 0.01f;
        public static int solverIterationCount { get; set; } = 6;

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            collider1.m_Ignored.Remove(collider2);
            collider2.m_Ignored.Remove(collider1);
            if (!ignore) return;
            collider1.m_Ignored.Add(collider2);
            collider2.m_Ignored.Add(collider1);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            // Unity rejects a layer outside 0 to 31 with a logged error, but here either layer
            // past 31 or below 0 throws IndexOutOfRangeException, because both are used as indexes
            // into s_IgnoredLayers.
            if (ignore) { s_IgnoredLayers[layer1] |= 1u << layer2; s_IgnoredLayers[layer2] |= 1u << layer1; }
            else { s_IgnoredLayers[layer1] &= ~(1u << layer2); s_IgnoredLayers[layer2] &= ~(1u << layer1); }
        }

        /// <summary>Whether the two colliders must not touch (IgnoreCollision or IgnoreLayerCollision).</summary>
        internal static bool Ignores(Collider a, Collider b)
        {
            return a.m_Ignored.Contains(b) || (s_IgnoredLayers[a.gameObject.layer] & (1u << b.gameObject.layer)) != 0;
        }

        /// <summary>Back to Unity's defaults (for the host between runs).</summary>
        internal static void Reset()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            Array.Clear(s_IgnoredLayers, 0, 32);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, 0f, distance, layerMask).Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Cast(origin, direction, 0f, distance, layerMask), out hitInfo);
        }

        public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }

        /// <summary>
        /// Unity gives RaycastAll hits in no set order, but this stub returns them sorted nearest
        /// first, since Cast sorts by distance.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, 0f, distance, layerMask).ToArray();
        }

        public static bool SphereCast(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, radius, distance, layerMask).Count > 0;
        }

        /// <summary>
        /// Unity gives the hits in no set order, but this stub returns them sorted nearest first.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, radius, distance, layerMask).ToArray();
        }

        private static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        // Every enabled collider on an active object in the mask, triggers included (as in Unity 4), nearest first.
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            float len = direction.magnitude;
            if (len < 1e-9f) return hits;
            Vector3 dir = direction / len;
            foreach (Collider c in Collider.Live())
            {
                RaycastHit hit;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Cast(origin, dir, radius, distance, false, out hit)) hits.Add(hit);
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }
    }
}
