// Stand-in of Unity's GameObject: components, activation (Awake/OnEnable/OnDisable in Unity's order), lookups and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { EnterScene(); }
        /// <summary>Builds an object outside the scene (used while cloning).</summary>
        internal GameObject(string name, bool outOfScene)
        {
            m_Name = name;
            m_Transform = new Transform();
            Attach(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here, whereas Unity rejects a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// There is no range check here, whereas Unity rejects a layer outside 0 to 31 with an
        /// error.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (!m_InScene || m_Destroyed) return false;
                for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            Refresh();
        }

        // ---- components ----
        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null && m_InScene) EngineLoop.s_Behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in r.m_Types)
                    if (req != null && typeof(Component).IsAssignableFrom(req) && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            var b = c as Behaviour;
            if (b != null && activeInHierarchy) b.Refresh(true);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); Collect(this, l, false, false); return l.ToArray(); }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component GetComponentInChildren(Type type)
        {
            var l = new List<Component>();
            CollectTyped(this, type, l, true, false, true);
            return l.Count > 0 ? l[0] : null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(this, l, true, includeInactive); return l.ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var l = new List<Component>();
            CollectTyped(this, type, l, true, includeInactive, false);
            return l.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                var c = t.m_GameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        static void Collect<T>(GameObject go, List<T> into, bool children, bool includeInactive)
        {
            var l = new List<Component>();
            CollectTyped(go, typeof(T), l, children, includeInactive || !children, false);
            foreach (var c in l) into.Add((T)(object)c);
        }

        static bool CollectTyped(GameObject go, Type type, List<Component> into, bool children, bool includeInactive, bool firstOnly)
        {
            if (includeInactive || go.activeInHierarchy)
                foreach (var c in go.m_Components)
                    if (type.IsInstanceOfType(c)) { into.Add(c); if (firstOnly) return true; }
            if (children)
                foreach (var ch in go.m_Transform.m_Children.ToArray())
                    if (CollectTyped(ch.m_GameObject, type, into, true, includeInactive, firstOnly)) return true;
            return false;
        }

        public void SendMessage(string methodName, object value)
        {
            bool found = false;
            foreach (var c in m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && EngineLoop.Send(mb, methodName, value, value != null)) found = true;
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- Find ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string rest = null, first = name;
            bool rooted = name.StartsWith("/");
            if (rooted) first = name = name.Substring(1);
            int slash = name.IndexOf('/');
            if (slash >= 0) { first = name.Substring(0, slash); rest = name.Substring(slash + 1); }
            foreach (var go in EngineLoop.s_Objects.ToArray())
            {
                if (go.m_Name != first || !go.activeInHierarchy) continue;
                if ((rooted || rest != null) && go.m_Transform.m_Parent != null) continue;
                if (rest == null) return go;
                var t = go.m_Transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Here a tag that no active object carries gives null, whether or not the tag is defined.
        /// Unity throws a UnityException when the tag is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in EngineLoop.s_Objects.ToArray())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        // ---- scene membership, activation and destruction ----

        /// <summary>Puts this object and its children into the scene, then wakes what is active.</summary>
        internal void EnterScene()
        {
            AddToScene(this);
            Refresh();
        }

        static void AddToScene(GameObject go)
        {
            if (go.m_InScene) return;
            go.m_InScene = true;
            EngineLoop.s_Objects.Add(go);
            foreach (var c in go.m_Components) { var mb = c as MonoBehaviour; if (mb != null) EngineLoop.s_Behaviours.Add(mb); }
            foreach (var ch in go.m_Transform.m_Children) AddToScene(ch.m_GameObject);
        }

        /// <summary>Takes this object and its children out of the scene as an asset (a registered prefab).</summary>
        internal void MakeAsset()
        {
            if (m_Transform.m_Parent != null) m_Transform.SetParent(null, true);
            m_ActiveSelf = false;
            Refresh();
            RemoveFromScene(this);
        }

        static void RemoveFromScene(GameObject go)
        {
            go.m_InScene = false;
            EngineLoop.s_Objects.Remove(go);
            foreach (var c in go.m_Components) { var mb = c as MonoBehaviour; if (mb != null) EngineLoop.s_Behaviours.Remove(mb); }
            foreach (var ch in go.m_Transform.m_Children) RemoveFromScene(ch.m_GameObject);
        }

        /// <summary>Brings every behaviour in this hierarchy in line with activeInHierarchy (Awake, OnEnable, OnDisable).</summary>
        internal void Refresh()
        {
            bool active = activeInHierarchy;
            foreach (var c in m_Components.ToArray())
            {
                var b = c as Behaviour;
                if (b != null && b.m_GameObject == this) b.Refresh(active);
            }
            if (!active) Coroutines.StopOwnedBy(this);
            foreach (var ch in m_Transform.m_Children.ToArray()) ch.m_GameObject.Refresh();
        }

        internal void DestroyComponent(Component c, bool destroySent = false)
        {
            var b = c as Behaviour;
            if (b != null) { b.Refresh(false); if (!destroySent) b.SendDestroy(); }
            m_Components.Remove(c);
            var mb = c as MonoBehaviour;
            if (mb != null) { EngineLoop.s_Behaviours.Remove(mb); Coroutines.StopOwnedBy(mb); MonoBehaviour.CancelAllInvokes(mb); }
            c.m_Destroyed = true;
        }

        internal void DestroyHierarchy()
        {
            if (m_Destroyed) return;
            if (m_Transform.m_Parent != null) m_Transform.m_Parent.m_Children.Remove(m_Transform);
            m_Transform.m_Parent = null;
            bool wasActive = m_ActiveSelf;
            m_ActiveSelf = false;
            Refresh();
            m_ActiveSelf = wasActive;
            DestroyRecursive(this, true);
            DestroyRecursive(this, false);
        }

        // As Unity does: first OnDestroy to every script of the hierarchy while all its components are there (send), then they are removed.
        static void DestroyRecursive(GameObject go, bool send)
        {
            foreach (var c in go.m_Components.ToArray()) if (!(c is Transform)) { if (send) (c as Behaviour)?.SendDestroy(); else go.DestroyComponent(c, true); }
            foreach (var ch in go.m_Transform.m_Children.ToArray()) DestroyRecursive(ch.m_GameObject, send);
            if (send) return;
            go.m_Transform.m_Destroyed = true;
            go.m_Destroyed = true;
            if (go.m_InScene) EngineLoop.s_Objects.Remove(go);
            go.m_InScene = false;
        }
    }
}
