// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and WrapMode (UnityEngine): clip timing, layers, fades; no poses.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

    public class AnimationClip : Object
    {
        private float m_Length = 1f;
        internal float m_FrameRate = 60f;
        /// <summary>Seconds; a clip with no known curves counts as one second long.</summary>
        public float length { get { return m_Length; } set { m_Length = value; } }
    }

    public class AnimationState
    {
        internal Animation m_Animation;
        internal AnimationClip m_Clip;
        internal string m_Name;
        internal float m_FadeTarget = 1f, m_FadeSpeed; // weight moves toward the target at this rate per second
        private bool m_Enabled;
        private float m_Time, m_Speed = 1f, m_Weight;
        private int m_Layer;
        private WrapMode m_WrapMode;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; if (value && m_Weight == 0f && m_FadeSpeed == 0f) m_Weight = 1f; } }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public float length { get { return m_Clip.length; } }
        public float normalizedTime { get { return length > 0f ? m_Time / length : 0f; } set { m_Time = value * length; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public float weight { get { return m_Weight; } set { m_Weight = value; } }
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

        internal void Stop() { m_Enabled = false; m_Time = 0f; m_Weight = 0f; m_FadeSpeed = 0f; }

        internal void Advance(float dt)
        {
            if (m_FadeSpeed > 0f)
            {
                m_Weight = Mathf.MoveTowards(m_Weight, m_FadeTarget, m_FadeSpeed * dt);
                if (m_Weight == m_FadeTarget) { m_FadeSpeed = 0f; if (m_FadeTarget == 0f) { Stop(); return; } }
            }
            m_Time += dt * m_Speed;
            WrapMode mode = m_WrapMode != WrapMode.Default ? m_WrapMode : m_Animation.wrapMode;
            // Once and Default stop at the clip's end and rewind; Loop and ClampForever run on (time keeps growing).
            if ((mode == WrapMode.Once || mode == WrapMode.Default) && (m_Time >= length || m_Time < 0f)) Stop();
        }
    }

    public class Animation : Behaviour
    {
        private List<AnimationState> m_States = new List<AnimationState>();
        private AnimationClip m_Clip;
        private WrapMode m_WrapMode;
        private bool m_AnimatePhysics;

        /// <summary>The default clip; setting it also adds a state under the clip's name.</summary>
        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; if (value != null && this[value.name] == null) AddState(value, value.name); }
        }

        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public bool animatePhysics { get { return m_AnimatePhysics; } set { m_AnimatePhysics = value; } }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in m_States) if (s.m_Name == name) return s;
                return null;
            }
        }

        private void AddState(AnimationClip c, string name)
        {
            AnimationState old = this[name];
            if (old != null) m_States.Remove(old);
            m_States.Add(new AnimationState { m_Animation = this, m_Clip = c, m_Name = name });
        }

        /// <summary>Adds the frames firstFrame..lastFrame of clip as a new clip named newName.</summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame)
        {
            AnimationClip part = new AnimationClip { name = newName, m_FrameRate = clip.m_FrameRate };
            part.length = (lastFrame - firstFrame) / clip.m_FrameRate;
            AddState(part, newName);
        }

        public bool Play() { return m_Clip != null && Play(m_Clip.name); }

        /// <summary>Plays the named state and stops the others of its layer; a state already playing goes on from where it is.</summary>
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in m_States) if (s != target && s.layer == target.layer) s.Stop();
            target.enabled = true;
            target.weight = 1f;
            target.m_FadeSpeed = 0f;
            return true;
        }

        /// <summary>Fades the named state in and the others of its layer out over fadeLength seconds.</summary>
        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            AnimationState target = this[animation];
            if (target == null) { Play(animation); return; }
            if (fadeLength <= 0f) { Play(animation); return; }
            foreach (AnimationState s in m_States)
            {
                if (s == target || s.layer != target.layer || !s.enabled) continue;
                s.m_FadeTarget = 0f;
                s.m_FadeSpeed = 1f / fadeLength;
            }
            if (!target.enabled) target.weight = 0f;
            target.m_FadeTarget = 1f;
            target.m_FadeSpeed = 1f / fadeLength;
            target.enabled = true;
        }

        public void Stop() { foreach (AnimationState s in m_States) s.Stop(); }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) s.Stop();
        }

        public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }

        /// <summary>Would apply the current pose at once; there are no poses here, so the states are left as they are.</summary>
        public void Sample() { }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        internal override void InternalUpdate(float deltaTime)
        {
            if (!enabled) return;
            foreach (AnimationState s in m_States) if (s.enabled) s.Advance(deltaTime);
        }
    }
}
