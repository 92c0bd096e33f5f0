// Stand-in for Unity's Component (UnityEngine): a part of a GameObject, with the lookups and Unity 4 shortcuts.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_GameObject.tag == tag; }
        internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

        public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Component { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }

        // Unity 4 shortcuts: GetComponent of that type.
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        // Hooks for engine components (same assembly). InternalUpdate: once a frame after LateUpdate while the
        // object is active (and the component enabled, for a Behaviour). InternalDestroy: when destroyed.
        internal virtual void InternalUpdate(float deltaTime) { }
        internal virtual void InternalDestroy() { }
        // The object became active/inactive in the hierarchy (MonoBehaviour: Awake/OnEnable/OnDisable).
        internal virtual void OnActiveChanged(bool active) { }
        // Called before the component goes (MonoBehaviour: OnDisable/OnDestroy).
        internal virtual void BeforeDestroy() { }

        internal void DestroyNowInternal(bool detach)
        {
            if (m_Destroyed) return;
            BeforeDestroy();
            try { InternalDestroy(); } catch (Exception e) { Debug.LogException(e); }
            m_Destroyed = true;
            if (detach && m_GameObject != null) m_GameObject.m_Components.Remove(this);
        }
    }
}
