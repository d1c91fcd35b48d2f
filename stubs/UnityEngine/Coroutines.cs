// Stand-in of Unity's coroutines and yield instructions; the scheduler is advanced by EngineLoop's frames.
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
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A yield instruction that waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>Waits until the predicate is true.</summary>
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// isDone starts true and only engine code can clear it, so a coroutine that yields an
        /// AsyncOperation made outside the engine code is resumed at its next check. In Unity,
        /// isDone stays false until the operation has finished.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Coroutines.Phase m_Phase;
        internal int m_Frame;
        internal float m_ResumeTime = float.NegativeInfinity;
        internal Func<bool> m_Until;
        internal Coroutine m_WaitingOn;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            m_Owner = owner; m_Root = root;
            m_Stack.Push(root);
        }
    }

    /// <summary>The coroutine scheduler (internal to the engine stand-in).</summary>
    internal static class Coroutines
    {
        internal enum Phase { Fixed, Frame, EndOfFrame }

        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            s_All.Add(c);
            Advance(c);
            return c;
        }

        internal static void Clear() { foreach (var c in s_All) c.m_Done = true; s_All.Clear(); }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var c in s_All.ToArray())
                if (ReferenceEquals(c.m_Owner, owner) && which(c)) { c.m_Done = true; s_All.Remove(c); }
        }

        internal static void StopOwnedBy(GameObject go)
        {
            foreach (var c in s_All.ToArray())
                if (ReferenceEquals(c.m_Owner.m_GameObject, go)) { c.m_Done = true; s_All.Remove(c); }
        }

        internal static void StopOwnedBy(MonoBehaviour mb) { Stop(mb, c => true); }

        /// <summary>Resumes the coroutines whose wait is over in this phase of the frame.</summary>
        internal static void Run(Phase phase)
        {
            foreach (var c in s_All.ToArray())
            {
                if (c.m_Done || c.m_WaitingOn != null || c.m_Phase != phase || c.m_Frame >= Time.frameCount) continue;
                if (c.m_ResumeTime > Time.time) continue;
                if (c.m_Until != null && !c.m_Until()) continue;
                Advance(c);
            }
        }

        static void Advance(Coroutine c)
        {
            c.m_Until = null; c.m_ResumeTime = float.NegativeInfinity; c.m_Phase = Phase.Frame; c.m_Frame = Time.frameCount;
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { Finish(c); return; }
                var top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineLoop.ReportException(e); c.m_Done = true; s_All.Remove(c); return; }
                if (c.m_Done) return;
                if (!more) { c.m_Stack.Pop(); continue; }
                object y = top.Current;
                var co = y as Coroutine;
                if (co != null)
                {
                    if (!co.m_Done) { c.m_WaitingOn = co; co.m_Waiters.Add(c); }
                    return;
                }
                var nested = y as IEnumerator;
                if (nested != null) { c.m_Stack.Push(nested); continue; }
                var ws = y as WaitForSeconds;
                if (ws != null) { c.m_ResumeTime = Time.time + ws.m_Seconds; return; }
                if (y is WaitForEndOfFrame) { c.m_Phase = Phase.EndOfFrame; c.m_Frame = -1; return; }
                // This resumes in the Fixed phase, which Step runs exactly once per frame after
                // the physics step. In Unity, the coroutine resumes after the next fixed step, and
                // a frame can hold none or several of those.
                if (y is WaitForFixedUpdate) { c.m_Phase = Phase.Fixed; return; }
                var op = y as AsyncOperation;
                if (op != null) { c.m_Until = () => op.isDone; return; }
                return; // null and anything else: next frame
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_All.Remove(c);
            foreach (var w in c.m_Waiters.ToArray())
            {
                if (w.m_Done || w.m_WaitingOn != c) continue;
                w.m_WaitingOn = null;
                Advance(w);
            }
        }
    }
}
