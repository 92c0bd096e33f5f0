// Stand-in for Unity's NavMeshAgent and NavMesh (UnityEngine): no baked nav mesh and no path-finding; the walkable area is unbounded and an agent walks straight to its destination.
using System;

namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        /// <summary>With no baked mesh every point counts as walkable: the nearest nav point is the point itself.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, hit = maxDistance >= 0f };
            return hit.hit;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        private const float AngularSpeed = 120f;
        private Vector3 m_Destination, m_Velocity;
        private float m_CurrentSpeed;
        private bool m_HasPath, m_Halted, m_Paused;

        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public Vector3 velocity { get { return m_Velocity; } }
        public Vector3 destination { get { return m_HasPath ? m_Destination : transform.position; } set { SetDestination(value); } }
        public float remainingDistance { get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

        /// <summary>A new destination also ends a plain Stop(); a Stop(true) pause lasts until Resume.</summary>
        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            m_Halted = false;
            return true;
        }

        public void Stop() { Stop(false); }

        public void Stop(bool stopUpdates)
        {
            m_Halted = true;
            m_Paused |= stopUpdates;
            m_Velocity = Vector3.zero;
            m_CurrentSpeed = 0f;
        }

        public void Resume() { m_Halted = m_Paused = false; }

        // Accelerates up to speed, brakes to arrive at stoppingDistance, turns toward the way it walks.
        internal override void InternalUpdate(float deltaTime)
        {
            if (!enabled || m_Paused || deltaTime <= 0f) return;
            Vector3 to = m_Destination - transform.position;
            float dist = to.magnitude, left = dist - stoppingDistance;
            if (!m_HasPath || m_Halted || left <= 1e-4f)
            {
                m_Velocity = Vector3.zero;
                m_CurrentSpeed = 0f;
                return;
            }
            m_CurrentSpeed = Mathf.Min(Mathf.Min(m_CurrentSpeed + acceleration * deltaTime, speed), Mathf.Sqrt(2f * acceleration * left));
            Vector3 dir = to / dist;
            transform.position += dir * Mathf.Min(m_CurrentSpeed * deltaTime, left);
            m_Velocity = dir * m_CurrentSpeed;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), AngularSpeed * deltaTime);
        }
    }
}
