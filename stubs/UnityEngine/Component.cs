// Stand-in of Unity's Component and Behaviour: the owner GameObject, lookups forwarded to it, and enabled with its messages.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject != null ? m_GameObject.transform : null; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        /// <summary>
        /// Unity's Component.SendMessage also has overloads taking a value and SendMessageOptions;
        /// this stub has only the bare-name form.
        /// </summary>
        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName, null); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awake;
        internal bool m_EnabledState;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject != null && !m_Destroyed) Refresh(m_GameObject.activeInHierarchy);
            }
        }

        public bool isActiveAndEnabled { get { return m_EnabledState; } }

        /// <summary>Sends Awake the first time the object is active, then OnEnable/OnDisable when "active and enabled" changes.</summary>
        internal void Refresh(bool goActive)
        {
            var mb = this as MonoBehaviour;
            if (goActive && !m_Awake)
            {
                m_Awake = true;
                if (mb != null) EngineLoop.Send(mb, "Awake");
                goActive = m_GameObject != null && m_GameObject.activeInHierarchy;
            }
            bool want = goActive && m_Enabled && !m_Destroyed;
            if (want == m_EnabledState) return;
            m_EnabledState = want;
            if (mb != null) EngineLoop.Send(mb, want ? "OnEnable" : "OnDisable");
        }

        internal void SendDestroy()
        {
            var mb = this as MonoBehaviour;
            if (mb != null && m_Awake) EngineLoop.Send(mb, "OnDestroy");
        }
    }
}
