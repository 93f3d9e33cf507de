// Stands in for the engine's UnityEngine.GameObject: name, tag, layer, active state, the component list,
// and the Find / FindWithTag / FindGameObjectsWithTag / SendMessage lookups over the live objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        string objName;
        internal readonly List<Component> components = new List<Component>();
        internal SceneManager.SceneRecord sceneRecord;
        internal bool activeSelfField = true;

        /// <summary>
        /// Any string can be stored in tag here and nothing checks it; Unity throws a
        /// UnityException when a tag is set that is not defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;


        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            objName = name;
            sceneRecord = SceneManager.CreationScene;
            bool rect = components != null && components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            Transform t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            EngineHost.objects.Add(this);
            if (components != null)
                foreach (Type c in components)
                    if (!typeof(Transform).IsAssignableFrom(c)) AddComponent(c);
        }

        internal override string GetName() { return objName; }
        internal override void SetName(string value) { objName = value; }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfField; } internal set { activeSelfField = value; } }

        [Obsolete("use activeSelf / SetActive")]
        public bool active { get { return activeSelfField; } set { SetActive(value); } }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfField || destroyed) return false;
                Transform p = transform.parent;
                return p != null ? p.gameObject.activeInHierarchy : !EngineHost.IsPrefabRoot(this);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed) return;
            bool before = activeInHierarchy;
            activeSelfField = value;
            bool after = activeInHierarchy;
            if (before == after) return;
            if (after) EngineHost.ActivateTree(this);
            else EngineHost.DeactivateTree(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        // --- components -------------------------------------------------------------------------

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (object a in type.GetCustomAttributes(true).Where(a => a.GetType().Name == "RequireComponent"))
                foreach (var f in a.GetType().GetFields().Where(f => f.FieldType == typeof(Type)))
                    if (f.GetValue(a) is Type req && GetComponent(req) == null) AddComponent(req);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform)) return transform;
                var rt = (Transform)CreateInstance(type);
                rt.gameObject = this;
                rt.TakeOver(transform);
                components[0] = rt;
                return rt;
            }
            var c = (Component)CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) EngineHost.ActivateComponent(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>() { return components.OfType<T>().Where(c => !((Component)(object)c).destroyed).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }


        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return CollectInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        internal IEnumerable<Component> CollectInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in components.ToArray())
                if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            foreach (Transform child in transform.children.ToArray())
                foreach (Component c in child.gameObject.CollectInChildren(type, includeInactive))
                    yield return c;
        }

        // --- messages ---------------------------------------------------------------------------

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    received |= EngineHost.CallMessage(mb, methodName, value);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // --- lookups ----------------------------------------------------------------------------

        // By name among active objects; a name with '/' is a path ("a/b", or "/a/b" from a root).
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (!name.Contains("/"))
                return EngineHost.objects.FirstOrDefault(g => g.objName == name && g.activeInHierarchy);
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject g in EngineHost.objects.ToArray())
            {
                if (g.objName != parts[0] || !g.activeInHierarchy || (fromRoot && g.transform.parent != null)) continue;
                Transform t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined just finds nothing and gives null here. Unity throws a
            // UnityException for such a tag, and it gives null only when a defined tag is on no
            // active object. FindGameObjectsWithTag below likewise gives an empty array where
            // Unity throws.
            return EngineHost.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }
}
