// Stand-in for Unity's AudioSource, AudioClip, AudioListener and AudioRolloffMode (UnityEngine): playback state and timing; no sound output.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public class AudioClip : Object
    {
        private float m_Length;
        /// <summary>Seconds; 0 for a clip whose length is not known.</summary>
        public float length { get { return m_Length; } set { m_Length = value; } }
    }

    public class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;
        /// <summary>The global volume every source is scaled by.</summary>
        public static float volume { get { return s_Volume; } set { s_Volume = value; } }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool m_Playing, m_Paused, m_Loop, m_PlayOnAwake = true;
        private float m_Time, m_Volume = 1f, m_Pitch = 1f, m_Pan, m_MinDistance = 1f, m_MaxDistance = 500f;
        private int m_Priority = 128;
        private AudioRolloffMode m_RolloffMode;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public float pan { get { return m_Pan; } set { m_Pan = Mathf.Clamp(value, -1f, 1f); } }
        public int priority { get { return m_Priority; } set { m_Priority = Mathf.Clamp(value, 0, 256); } }
        public float minDistance { get { return m_MinDistance; } set { m_MinDistance = Mathf.Max(0f, value); } }
        public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = Mathf.Max(m_MinDistance, value); } }
        public AudioRolloffMode rolloffMode { get { return m_RolloffMode; } set { m_RolloffMode = value; } }

        /// <summary>True from Play until Stop, Pause, disabling or the end of a clip that does not loop.</summary>
        public bool isPlaying { get { return m_Playing && !m_Paused && enabled && gameObject.activeInHierarchy; } }

        /// <summary>Resumes a paused source; otherwise starts the clip from its beginning. Without a clip nothing plays.</summary>
        public void Play()
        {
            if (m_Clip == null) return;
            if (!enabled || !gameObject.activeInHierarchy) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (!(m_Playing && m_Paused)) m_Time = 0f;
            m_Playing = true;
            m_Paused = false;
        }

        public void Stop() { m_Playing = m_Paused = false; m_Time = 0f; }

        public void Pause() { if (m_Playing) m_Paused = true; }

        // Deactivating or disabling stops the source; becoming active and enabled plays it if playOnAwake is set.
        internal override void OnActiveChanged(bool active) { Refresh(active); }
        internal override void OnEnabledChanged() { Refresh(gameObject != null && gameObject.activeInHierarchy); }
        private void Refresh(bool active)
        {
            if (!active || !enabled) Stop();
            else if (m_PlayOnAwake && m_Clip != null) Play();
        }

        internal override void InternalUpdate(float deltaTime)
        {
            if (!isPlaying) return;
            m_Time += deltaTime * Mathf.Abs(m_Pitch);
            float length = m_Clip != null ? m_Clip.length : 0f;
            if (length <= 0f || m_Time < length) return;
            if (m_Loop) m_Time %= length;
            else Stop();
        }
    }
}
