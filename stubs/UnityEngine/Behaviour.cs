// Stand-in for Unity's Behaviour and MonoBehaviour (UnityEngine): enabled, the script lifecycle, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; OnEnabledChanged(); }
        }
        internal virtual void OnEnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Live, m_Started, m_Dying;

        // Live = enabled, awake and on an object active in the hierarchy; OnEnable/OnDisable mark the changes.
        internal void RefreshLive()
        {
            bool want = !m_Dying && !m_Destroyed && enabled && m_Awoken && m_GameObject != null && m_GameObject.activeInHierarchy;
            if (want == m_Live) return;
            m_Live = want;
            CallMessage(want ? "OnEnable" : "OnDisable", null, false);
        }
        internal override void OnEnabledChanged() { RefreshLive(); }
        internal override void OnActiveChanged(bool active)
        {
            if (active && !m_Awoken) { m_Awoken = true; CallMessage("Awake", null, false); }
            RefreshLive();
            if (!active) Coroutines.StopAll(this);
        }
        internal override void BeforeDestroy()
        {
            m_Dying = true;
            RefreshLive();
            if (m_Awoken) CallMessage("OnDestroy", null, false);
            Coroutines.StopAll(this);
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = FindMethod(GetType(), methodName, value, value != null);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartRoutine(Invoke(m, value) as IEnumerator, methodName);
        }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        Coroutine StartRoutine(IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                // Unity puts the game object's name in this message; here it gets the coroutine's
                // method name, or null for a routine passed as an IEnumerator.
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, name, false);
        }

        // ---- messages by name (private methods too, base classes too; 0 or 1 parameter) ----
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        static MethodInfo[] MethodsNamed(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_Methods.TryGetValue(type, out byName)) s_Methods[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
            return byName[name] = list.ToArray();
        }

        static MethodInfo FindMethod(Type type, string name, object value, bool hasValue)
        {
            MethodInfo none = null, one = null;
            foreach (MethodInfo m in MethodsNamed(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (none == null) none = m; }
                else if (one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
            }
            return hasValue ? one ?? none : none;
        }

        object Invoke(MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { value };
            try { return m.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // Calls the method if this script has it; a method returning IEnumerator runs as a coroutine.
        internal bool CallMessage(string name, object value, bool hasValue)
        {
            MethodInfo m = FindMethod(GetType(), name, value, hasValue);
            if (m == null) return false;
            IEnumerator routine = Invoke(m, value) as IEnumerator;
            if (routine != null) StartRoutine(routine, null);
            return true;
        }
    }
}
