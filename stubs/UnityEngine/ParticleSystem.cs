// Stand-in for Unity's ParticleSystem (UnityEngine): emission over time and particle lifetimes; no simulation of motion, no drawing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private const int MaxParticles = 1000;
        private const float StartLifetime = 5f; // Unity's default start lifetime, in seconds

        private List<float> m_Deaths = new List<float>(); // death times of the live particles on m_Clock, oldest first
        private float m_Clock, m_Time, m_EmitCarry;
        private bool m_Playing, m_Paused;
        private bool m_Loop = true;
        private float m_Duration = 5f, m_EmissionRate = 10f;

        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        /// <summary>Length of one emission cycle in seconds.</summary>
        public float duration { get { return m_Duration; } set { m_Duration = Mathf.Max(0.05f, value); } }
        /// <summary>Particles emitted per second while playing.</summary>
        public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = Mathf.Max(0f, value); } }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        private List<ParticleSystem> Targets(bool withChildren)
        {
            List<ParticleSystem> all = new List<ParticleSystem> { this };
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (!ReferenceEquals(p, this)) all.Add(p);
            return all;
        }

        /// <summary>Resumes a paused system, or starts a new cycle of one that is not playing.</summary>
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem p in Targets(withChildren))
            {
                if (!p.m_Playing) { p.m_Time = 0f; p.m_EmitCarry = 0f; }
                p.m_Playing = true;
                p.m_Paused = false;
            }
        }

        /// <summary>Stops emitting; particles already out live on to the end of their lifetime.</summary>
        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem p in Targets(withChildren)) { p.m_Playing = p.m_Paused = false; p.m_Time = 0f; }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem p in Targets(withChildren)) p.m_Deaths.Clear();
        }

        /// <summary>Restarts the system, fast-forwards it by t seconds and leaves it paused there.</summary>
        public void Simulate(float t, bool withChildren = true)
        {
            foreach (ParticleSystem p in Targets(withChildren))
            {
                p.m_Deaths.Clear();
                p.m_Time = p.m_EmitCarry = 0f;
                p.m_Playing = true;
                for (float left = t; left > 0f; left -= 1f / 30f) p.Step(Mathf.Min(left, 1f / 30f));
                p.m_Paused = true;
            }
        }

        /// <summary>True while the system will still emit or has live particles.</summary>
        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem p in Targets(withChildren))
                if (p.m_Playing || p.m_Deaths.Count > 0) return true;
            return false;
        }

        private void Step(float dt)
        {
            List<float> deaths = m_Deaths;
            m_Clock += dt;
            int dead = 0;
            while (dead < deaths.Count && deaths[dead] <= m_Clock) dead++;
            deaths.RemoveRange(0, dead);
            if (!m_Playing) return;
            float emitting = m_Loop ? dt : Mathf.Clamp(m_Duration - m_Time, 0f, dt);
            m_Time += dt;
            if (m_Loop) m_Time %= m_Duration;
            m_EmitCarry += m_EmissionRate * emitting;
            int n = (int)m_EmitCarry;
            m_EmitCarry -= n;
            for (int i = 0; i < n && deaths.Count < MaxParticles; i++) deaths.Add(m_Clock + StartLifetime);
            // A system that does not loop stops playing once its cycle is over and its last particle has died.
            if (!m_Loop && m_Time >= m_Duration && deaths.Count == 0) m_Playing = false;
        }

        // Unity's default "play on awake": a system starts when its object becomes active; deactivating resets it.
        internal override void OnActiveChanged(bool active)
        {
            Stop(false);
            m_Deaths.Clear();
            if (active) Play(false);
        }

        internal override void InternalUpdate(float deltaTime)
        {
            if (!m_Paused) Step(deltaTime);
        }
    }
}
