// Stand-in for Unity's Object (UnityEngine): the null rule, Destroy, Instantiate, DontDestroyOnLoad, FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name = "";

        // Every live GameObject (roots and children), in creation order; destroyed ones are purged lazily.
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_TimedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) s_TimedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else s_PendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) { DestroyNow(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null) go.DestroyTreeNow();
            else if (c is Transform) Debug.LogError("Destroying the transform component of " + c.name + " is not allowed.");
            else if (c != null) c.DestroyNowInternal(true);
            else obj.m_Destroyed = true;
        }

        // End of frame: timed destroys that are due, then every pending one (those queued meanwhile too).
        internal static void ProcessDestroys()
        {
            for (int i = 0; i < s_TimedDestroy.Count; i++)
                if (Time.time >= s_TimedDestroy[i].Value) { s_PendingDestroy.Add(s_TimedDestroy[i].Key); s_TimedDestroy.RemoveAt(i--); }
            for (int round = 0; round < 10 && s_PendingDestroy.Count > 0; round++)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            Purge();
        }
        internal static void Purge() { s_GameObjects.RemoveAll(g => g.m_Destroyed); }
        internal static void ClearPending() { s_PendingDestroy.Clear(); s_TimedDestroy.Clear(); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            // For a component or a child object, this stub marks the root of its hierarchy. Unity
            // accepts only root objects (or components on them) and gives a warning for any other
            // object.
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        // ---- Find ----
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindAll(type, true)) return o;
            return null;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = FindAll(type, false);
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
        static List<Object> FindAll(Type type, bool first)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in s_GameObjects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
                if (first && found.Count > 0) break;
            }
            return found;
        }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

        static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject;
            if (src == null && original is Component) src = ((Component)original).gameObject;
            if (src == null)
            {
                Object copy = (Object)s_MemberwiseClone.Invoke(original, null);
                map[original] = copy;
                CopyFields(original, copy, original.GetType(), map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneShell(src, null, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
            root.name = src.name + "(Clone)";
            if (place) { root.transform.position = position; root.transform.rotation = rotation; }
            if (root.activeInHierarchy) root.NotifyActive(true);
            return (Object)map[original];
        }

        static GameObject CloneShell(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name);
            dst.m_ActiveSelf = src.m_ActiveSelf; dst.m_Tag = src.m_Tag; dst.m_Layer = src.m_Layer; dst.m_IsStatic = src.m_IsStatic;
            Transform st = src.transform, dt = dst.transform;
            map[src] = dst; map[st] = dt;
            dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
            if (parent != null) { dt.m_Parent = parent; parent.m_Children.Add(dt); }
            foreach (Component c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = dst;
                dst.m_Components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in st.m_Children.ToArray()) CloneShell(child.gameObject, dt, map, pairs);
            return dst;
        }

        // Copies the fields Unity would carry over: engine (UnityEngine) types keep all their state; the game's
        // types keep fields of serializable types (references into the cloned tree point at the clones; lists and
        // arrays are copied; [Serializable] objects in public fields are copied deep; delegates, [NonSerialized]
        // fields and other objects are left as the clone's constructor made them).
        internal static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
#pragma warning disable SYSLIB0050 // [NonSerialized] is what Unity reads too
                    // Readonly fields are copied here, though Unity does not serialize them and so
                    // does not carry them over.
                    if (f.IsNotSerialized || f.IsLiteral) continue;
#pragma warning restore SYSLIB0050
                    object v;
                    // Only public fields of the game's types get a deep copy, so a private
                    // [SerializeField] field holding a [Serializable] object keeps the clone's
                    // constructor value, though Unity copies it. Private value-type, string, list,
                    // array and object-reference fields are copied without [SerializeField],
                    // though Unity copies private fields only when they carry that attribute.
                    if (TryCopy(f.GetValue(src), engine, engine || f.IsPublic, map, out v)) f.SetValue(dst, v);
                }
            }
        }

        static bool TryCopy(object v, bool engine, bool deep, Dictionary<object, object> map, out object result)
        {
            result = v;
            if (v == null) return true;
            object done;
            if (v is Object) { if (map.TryGetValue(v, out done)) result = done; return true; }
            if (v is Delegate) return false;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return true;
            if (map.TryGetValue(v, out done)) { result = done; return true; }
            if (v is Array)
            {
                Array a = (Array)v;
                if (a.Rank != 1) return engine;
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++)
                {
                    object e;
                    if (!TryCopy(a.GetValue(i), engine, deep, map, out e)) { if (!engine) return false; }
                    na.SetValue(e, i);
                }
                result = na;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object item in (IList)v)
                {
                    object e;
                    if (!TryCopy(item, engine, deep, map, out e)) { if (!engine) return false; }
                    nl.Add(e);
                }
                result = nl;
                return true;
            }
            if (engine && v is IDictionary && t.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry de in (IDictionary)v) { object e; TryCopy(de.Value, true, true, map, out e); nd[de.Key] = e; }
                result = nd;
                return true;
            }
            bool system = t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal);
            if (!system && deep && (t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false)))
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = copy;
                CopyFields(v, copy, t, map);
                result = copy;
                return true;
            }
            return engine;
        }
    }
}
