// Stands in for the engine's UnityEngine.Object: names, instance ids, "destroyed objects equal null",
// Instantiate (deep copy of a hierarchy with references inside it pointed at the copies), Destroy,
// DontDestroyOnLoad and the FindObjectsOfType family.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] int instanceId = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string assetName = "";

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return assetName; }
        internal virtual void SetName(string value) { assetName = value; }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return this ? name + " (" + GetType().FullName + ")" : "null"; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        // --- Destroy ---------------------------------------------------------------------------

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        // Destruction happens at the end of the frame (or t scaled seconds later).
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.QueueDestroy(obj, Time.time + t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.sceneRecord = SceneManagement.SceneManager.DontDestroyScene;
        }

        // --- Find -------------------------------------------------------------------------------

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectsOfType(typeof(T)).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        // Components on active objects (enabled or not) and active GameObjects, typed array of `type`.
        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineHost.FindAll(type, false);
        }

        // --- Instantiate ------------------------------------------------------------------------

        public static Object Instantiate(Object original) { return Clone(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // A non-GameObject, such as a ScriptableObject, is copied with MemberwiseClone.
                // Its arrays, lists and nested class instances therefore stay the same objects in
                // the original and the copy, so a change made through one shows in the other.
                // Unity copies such an object through serialization, which gives the clone its own
                // arrays, lists and nested data.
                Object copy = (Object)CloneShallow(original);
                copy.instanceId = ++nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            using (EngineHost.DeferActivation())
            {
                clone = CopyTree(srcGo, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
                clone.name = srcGo.name + "(Clone)";
                if (EngineHost.IsPrefabRoot(srcGo)) clone.activeSelf = true;
                if (position.HasValue) { clone.transform.position = position.Value; clone.transform.rotation = rotation.Value; }
            }
            EngineHost.ActivateIfActive(clone);
            return original is GameObject ? (Object)clone : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform.GetType());
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelf = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component nc = (Component)CreateInstance(c.GetType());
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        internal static object CreateInstance(Type t)
        {
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static object CloneShallow(object o)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }

        // Fields the engine would have serialized: for engine types all of them (except the engine's own
        // [NonSerialized] book-keeping), for game types public or [SerializeField] ones, not [NonSerialized].
        internal static IEnumerable<FieldInfo> SerializedFields(Type t, Type stopAt)
        {
            for (; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || (f.IsInitOnly && !engineType)) continue;
                    if (!engineType && !f.IsPublic && !f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField")) continue;
                    if (!engineType && typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType(), typeof(Component)))
            {
                if (f.DeclaringType == typeof(Transform) || f.DeclaringType == typeof(Component)) continue;
                bool engineType = f.DeclaringType.Namespace != null && f.DeclaringType.Namespace.StartsWith("UnityEngine");
                object v = f.GetValue(src);
                if (!engineType && v != null && !Copyable(f.FieldType)) continue;
                f.SetValue(dst, CopyValue(v, map, 0));
            }
            if (src is Transform st) ((Transform)dst).CopyLocal(st);
        }

        static bool Copyable(Type t)
        {
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || PlainSerializable(t)
                || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine"));
        }

        // A class of the game's own marked [Serializable] (not a System collection such as Dictionary).
        static bool PlainSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace != null && t.Namespace.StartsWith("System"));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (depth > 10) return v;
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate part in d.GetInvocationList())
                {
                    Delegate nd = part;
                    if (part.Target != null && map.TryGetValue(part.Target, out object nt))
                        nd = Delegate.CreateDelegate(part.GetType(), nt, part.Method);
                    result = Delegate.Combine(result, nd);
                }
                return result;
            }
            Type t = v.GetType();
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in list) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
            // A value whose type is neither an engine type nor a [Serializable] class, such as a
            // Dictionary held in a field of a copied [Serializable] class, is returned as it is.
            // The clone then shares that object with the original. Unity does not serialize such a
            // field, so the copy keeps whatever its own constructor set there.
            if (!engineType && !PlainSerializable(t)) return v;
            object copy = CreateInstance(t);
            map[v] = copy;
            foreach (FieldInfo f in SerializedFields(t, null))
                f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
