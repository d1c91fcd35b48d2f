// Stand-in of Unity's MonoBehaviour: coroutines and Invoke, run by EngineLoop's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        internal bool IsRunnable { get { return m_EnabledState && !m_Destroyed; } }

        public bool useGUILayout { get; set; } = true;

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return new Coroutine(this, routine) { m_Done = true };
            }
            return Coroutines.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineLoop.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? EngineLoop.FindMethod(GetType(), methodName, 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return StartCoroutine(e);
        }

        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.m_Root == routine); }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
        public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

        // ---- Invoke ----
        sealed class Invocation { public MonoBehaviour owner; public string method; public float time; }
        static readonly List<Invocation> s_Invokes = new List<Invocation>();

        public void Invoke(string methodName, float time) { s_Invokes.Add(new Invocation { owner = this, method = methodName, time = Time.time + time }); }

        internal static void CancelAllInvokes(MonoBehaviour mb) { s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, mb)); }
        internal static void ClearInvokes() { s_Invokes.Clear(); }

        internal static void RunInvokes()
        {
            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.time > Time.time || !s_Invokes.Contains(inv)) continue;
                s_Invokes.Remove(inv);
                if (!EngineLoop.Send(inv.owner, inv.method))
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }
    }
}
