// Stand-in of Unity's Object: name, destroyed-equals-null, Instantiate (cloning with reference remapping), Destroy and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        internal string m_Name = "";

        public string name
        {
            get { var c = this as Component; return c != null ? (c.m_GameObject != null ? c.m_GameObject.m_Name : "") : m_Name; }
            set { var c = this as Component; if (c != null) { if (c.m_GameObject != null) c.m_GameObject.m_Name = value; } else m_Name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

        // ---- Unity's null: a destroyed object compares equal to null ----
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && m_Destroyed) || ReferenceEquals(this, o); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) { return Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation); }

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // The copy is shallow, so its arrays, lists and serializable class instances are
                // shared with the original. Unity's Instantiate of an object that is neither a
                // game object nor a component copies these through serialization, which gives the
                // clone its own.
                var copy = (Object)original.MemberwiseClone();
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = CloneHierarchy(srcGo, map);
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            clone.m_Name = srcGo.m_Name + "(Clone)";
            var t = clone.transform;
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            clone.EnterScene();
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.m_Name, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            var st = src.transform; var t = go.transform;
            t.CopyLocal(st);
            map[st] = t;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                var b = c as Behaviour;
                if (b != null) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                map[c] = nc;
            }
            foreach (var child in st.m_Children)
                CloneHierarchy(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        static List<FieldInfo> FieldsOf(Type type)
        {
            List<FieldInfo> list;
            if (s_Fields.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && Copyable(f.FieldType)) list.Add(f);
            s_Fields[type] = list;
            return list;
        }

        /// <summary>What Unity would serialize: values, strings, Unity objects, arrays/lists and [Serializable] classes. Other references (dictionaries, delegates, plain classes) keep the clone's own initial value.</summary>
        static bool Copyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsSerializable && t.Assembly == typeof(Object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in FieldsOf(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null in the clone. Unity's serializer instead gives a field of a
            // [Serializable] class type a new default instance, so a cloned script can hold null
            // here where Unity's would not.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            var o = v as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            if (depth > 7) return null;
            var arr = v as Array;
            if (arr != null)
            {
                var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            var list = v as IList;
            if (list != null)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            object n;
            try { n = Activator.CreateInstance(v.GetType(), true); }
            catch (MissingMethodException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType()); }
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        // ---- Destroy ----
        static readonly List<(Object obj, float time)> s_PendingDestroys = new List<(Object, float)>();

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            s_PendingDestroys.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) { DestroyNow(obj); }
        /// <summary>
        /// The body is empty, so the object is neither marked nor moved. Unity moves it into its
        /// DontDestroyOnLoad scene so that it survives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        internal static void ProcessPendingDestroys()
        {
            if (s_PendingDestroys.Count == 0) return;
            var due = new List<Object>();
            for (int i = 0; i < s_PendingDestroys.Count; i++)
                if (s_PendingDestroys[i].time <= Time.time) { due.Add(s_PendingDestroys[i].obj); s_PendingDestroys.RemoveAt(i--); }
            foreach (var o in due) DestroyNow(o);
        }

        internal static void ClearPendingDestroys() { s_PendingDestroys.Clear(); }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            var go = obj as GameObject;
            if (go != null) { go.DestroyHierarchy(); return; }
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            var c = obj as Component;
            if (c != null && c.m_GameObject != null) { c.m_GameObject.DestroyComponent(c); return; }
            obj.m_Destroyed = true;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in FindAll(type)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var l = new List<T>();
            foreach (var o in FindAll(typeof(T))) l.Add((T)o);
            return l.ToArray();
        }
        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(FindAll(type)).ToArray(); }

        /// <summary>
        /// Only the game objects in EngineLoop.s_Objects and their components are searched. An
        /// Object that is neither, such as a copy made by Clone's MemberwiseClone path, is never
        /// found here, although Unity's search returns such objects while they are loaded.
        /// </summary>
        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in new List<GameObject>(EngineLoop.s_Objects))
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c)) yield return c;
            }
        }
    }
}
