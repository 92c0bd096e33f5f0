// Stand-in for Unity's coroutines (UnityEngine): Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame,
// and the scheduler that resumes them each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Routine }
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Name;
        internal bool m_Nested, m_Done;
        internal Wait m_Wait;
        internal float m_Until;
        internal int m_Frame;
        internal Coroutine m_WaitingOn;
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name, bool nested)
        {
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name, m_Nested = nested };
            s_All.Add(c);
            Step(c);
            return c;
        }

        static bool OwnerAlive(Coroutine c)
        {
            MonoBehaviour o = c.m_Owner;
            return !o.m_Destroyed && o.m_GameObject != null && o.m_GameObject.activeInHierarchy;
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Step(Coroutine c)
        {
            if (c.m_Done) return;
            // The owner is checked only when a routine would resume, so one whose object is
            // deactivated and then reactivated before that keeps running here. Unity stops a
            // GameObject's coroutines as soon as it is deactivated.
            if (!OwnerAlive(c)) { Kill(c); return; }
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.m_Done) return;
            if (!more) { Finish(c); return; }
            object y = c.m_Routine.Current;
            c.m_Frame = Time.s_FrameCount;
            c.m_WaitingOn = null;
            if (y is WaitForSeconds) { c.m_Wait = Coroutine.Wait.Seconds; c.m_Until = Time.time + ((WaitForSeconds)y).m_Seconds; }
            else if (y is WaitForEndOfFrame) c.m_Wait = Coroutine.Wait.EndOfFrame;
            else if (y is Coroutine && !((Coroutine)y).m_Done) { c.m_Wait = Coroutine.Wait.Routine; c.m_WaitingOn = (Coroutine)y; }
            else if (y is IEnumerator)
            {
                c.m_Wait = Coroutine.Wait.Routine;
                Coroutine child = new Coroutine { m_Owner = c.m_Owner, m_Routine = (IEnumerator)y, m_Nested = true };
                c.m_WaitingOn = child;
                s_All.Add(child);
                Step(child);
            }
            else c.m_Wait = Coroutine.Wait.NextFrame; // null, 0, WWW (done at once) and anything else
        }

        // A finished routine resumes the routines waiting on it at once.
        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            foreach (Coroutine p in s_All.ToArray())
                if (!p.m_Done && p.m_Wait == Coroutine.Wait.Routine && p.m_WaitingOn == c) { p.m_WaitingOn = null; Step(p); }
        }

        static void Kill(Coroutine c)
        {
            c.m_Done = true;
            if (c.m_WaitingOn != null && c.m_WaitingOn.m_Nested) Kill(c.m_WaitingOn);
        }

        // After Update: yield null (from an earlier frame) and elapsed WaitForSeconds.
        internal static void ResumeAfterUpdate()
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done || Time.s_FrameCount <= c.m_Frame) continue;
                if (c.m_Wait == Coroutine.Wait.NextFrame || (c.m_Wait == Coroutine.Wait.Seconds && Time.time >= c.m_Until)) Step(c);
            }
            s_All.RemoveAll(c => c.m_Done);
        }

        internal static void ResumeEndOfFrame()
        {
            foreach (Coroutine c in s_All.ToArray())
                if (!c.m_Done && c.m_Wait == Coroutine.Wait.EndOfFrame) Step(c);
            s_All.RemoveAll(c => c.m_Done);
        }

        internal static void Stop(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in s_All) if (ReferenceEquals(c.m_Owner, owner) && c.m_Name == name) Kill(c);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_All) if (ReferenceEquals(c.m_Owner, owner)) c.m_Done = true;
        }
        internal static void Clear() { s_All.Clear(); }
    }
}
