// Stand-in for Unity's GameObject (UnityEngine): components, activation, tags, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true, m_DontDestroy, m_Destroying, m_IsStatic;
        [NonSerialized] internal string m_Tag = "Untagged";
        [NonSerialized] internal int m_Layer;
        [NonSerialized] readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            s_GameObjects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag only compares strings, whereas
        /// Unity throws when a tag that is not defined in the project's tag list is set and logs an
        /// error when CompareTag is given one.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }
        /// <summary>
        /// Any int is stored as the layer here; Unity accepts only 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public bool isStatic { get { return m_IsStatic; } set { m_IsStatic = value; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (GameObject g = this; g != null; g = g.m_Transform.m_Parent == null ? null : g.m_Transform.m_Parent.m_GameObject)
                    if (!g.m_ActiveSelf || g.m_Destroying || g.m_Destroyed) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now) NotifyActive(now);
        }

        // Tells the components of this object and of its active-self children that they became active/inactive
        // in the hierarchy (Awake/OnEnable or OnDisable for MonoBehaviours). Stops early if a callback turns it back.
        internal void NotifyActive(bool active)
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (active && !activeInHierarchy) return;
                if (!c.m_Destroyed) c.OnActiveChanged(active);
            }
            foreach (Transform ch in m_Transform.m_Children.ToArray())
                if (ch.m_GameObject.m_ActiveSelf && !ch.m_GameObject.m_Destroyed && (!active || activeInHierarchy))
                    ch.m_GameObject.NotifyActive(active);
        }

        internal void DestroyTreeNow()
        {
            if (m_Destroyed || m_Destroying) return;
            bool wasActive = activeInHierarchy;
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            foreach (GameObject g in tree) g.m_Destroying = true;
            if (wasActive) NotifyActive(false);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray()) c.DestroyNowInternal(false);
            foreach (GameObject g in tree) { g.m_Destroyed = true; g.m_Components.Clear(); }
            Transform p = m_Transform.m_Parent;
            if (p != null) { p.m_Children.Remove(m_Transform); m_Transform.m_Parent = null; }
        }
        void CollectTree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform ch in m_Transform.m_Children) ch.m_GameObject.CollectTree(list);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (r != null && !r.IsAbstract && r != typeof(Collider) && FindComponent(r) == null) AddComponent(r);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (activeInHierarchy) c.OnActiveChanged(true);
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        /// <summary>
        /// The constraint allows only Component types, while Unity's GetComponent&lt;T&gt; has
        /// none, so asking for an interface type compiles against Unity but not against this stub.
        /// </summary>
        public T GetComponent<T>() where T : Component { return (T)FindComponent(typeof(T)); }
        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components) if (!c.m_Destroyed && c is T) list.Add((T)c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() where T : Component
        {
            List<T> list = new List<T>();
            CollectInChildren(list, true);
            return list.Count > 0 ? list[0] : null;
        }
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> list = new List<T>();
            CollectInChildren(list, false);
            return list.ToArray();
        }
        // Depth first over this object and its descendants; only objects active in the hierarchy.
        internal bool CollectInChildren<T>(List<T> list, bool first) where T : Component
        {
            if (!activeInHierarchy) return false;
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T) { list.Add((T)c); if (first) return true; }
            foreach (Transform ch in m_Transform.m_Children)
                if (ch.m_GameObject.CollectInChildren(list, first) && first) return true;
            return false;
        }

        // Unity 4 shortcuts.
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        // ---- messages: every MonoBehaviour of this object, disabled ones too, none if the object is inactive ----
        public void SendMessage(string methodName) { Send(methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Send(methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true, options); }
        // To this object and all its descendants.
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Deliver(methodName, parameter, true, true) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            if (!Deliver(methodName, value, hasValue, false) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        bool Deliver(string methodName, object value, bool hasValue, bool children)
        {
            bool received = false;
            if (!activeInHierarchy) return false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && mb.CallMessage(methodName, value, hasValue)) received = true;
            }
            if (children)
                foreach (Transform ch in m_Transform.m_Children.ToArray())
                    if (ch.m_GameObject.Deliver(methodName, value, hasValue, true)) received = true;
            return received;
        }

        // ---- find ----
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/", StringComparison.Ordinal);
            string path = name.Trim('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || go.name != first || (rooted && go.m_Transform.m_Parent != null) || !go.activeInHierarchy) continue;
                Transform t = slash < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(slash + 1));
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule: case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                default: go.AddComponent<MeshCollider>(); break;
            }
            return go;
        }
    }
}
