// Stands in for the engine's player loop and for the device: the host (a test's scene helper or the example
// program) drives frames, scenes, taps and keys through this class, as the README's stand-in section describes.
//
// One frame (Step):
//   time advances -> the input queued by Tap/Drag/Press/Release becomes this frame's input -> objects whose
//   Destroy(obj, t) time has come go -> Start of every enabled script not started yet -> FixedUpdate (when
//   timeScale > 0) and WaitForFixedUpdate coroutines -> Update (and the engine components' EngineUpdate) -> the Button at or
//   above the tapped object is clicked -> coroutines (null, WaitForSeconds, nested, Coroutine,
//   AsyncOperation) and Invokes -> LateUpdate -> WaitForEndOfFrame coroutines -> Destroy()ed objects go -> queued scene loads happen ->
//   the frame's input is cleared.
// Pointer: while a Tap's target is set for the frame, Physics raycasts (from a camera ray or any other ray)
// hit that target when the layer mask and distance allow (details in Core/Physics.cs); without one they hit
// nothing.
// Exceptions thrown by game scripts are caught (the frame goes on, as in the engine) and logged to Log as
// "Exception: ..."; exceptions of the host's SceneBuilder reach the host.
// Objects the SceneBuilder makes get Awake/OnEnable once it returns; elsewhere AddComponent on an active
// object calls them at once. Prefabs: build and register them inactive; Instantiate makes an active copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string PrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "engine-standin-prefs.json");
        public static Action<string> SceneBuilder;
        public static Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        public static float FrameTime = 1f / 30f;
        public static List<string> Log = new List<string>();
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static int deferDepth;

        // input queued for the next frame, and the pointer target of the current frame
        static Input.FrameInput pending = new Input.FrameInput();
        static GameObject tapTarget;
        static Vector3 tapPoint;
        internal static GameObject PointerTarget { get { return tapTarget ? tapTarget : null; } }
        internal static Vector3 PointerHitPoint { get { return tapPoint; } }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) DestroyNow(g, false);
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            deferDepth = 0;
            Prefabs.Clear();
            SceneBuilder = null;
            SceneManager.ResetScenes();
            Resources.ClearCache();
            Time.ResetTime();
            Input.current = new Input.FrameInput();
            Screen.SetResolution(1920, 1080, true);
            Input.mousePositionValue = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            pending = new Input.FrameInput();
            tapTarget = null;
            QuitRequested = false;
            Debug.unityLogger.logEnabled = true;
            Log.Clear();
            PlayerPrefs.ResetAll();
        }

        public static void ReloadPrefs() { PlayerPrefs.Load(); }

        public static void LoadScene(string name) { SceneManager.LoadNow(name, -1, LoadSceneMode.Single); }

        public static void Tap(GameObject target) { Tap(target, target.transform.position); }

        public static void Tap(GameObject target, Vector3 hitPoint)
        {
            pending.mouseDown = pending.mouseHeld = true;
            pending.tapTarget = target;
            pending.tapPoint = hitPoint;
            pending.touches.Add(new Touch { fingerId = 0, phase = TouchPhase.Began });
        }

        public static void Drag(Vector2 delta)
        {
            pending.mouseHeld = true;
            pending.drag += delta;
            pending.touches.RemoveAll(t => t.phase == TouchPhase.Moved);
            pending.touches.Add(new Touch { fingerId = 0, phase = TouchPhase.Moved, deltaPosition = pending.drag });
        }

        public static void Press(KeyCode key) { pending.keys.Add(key); }

        public static void Release() { pending.mouseUp = true; }

        public static void RunFor(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            Step(Math.Max(frames, 1));
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            Time.Advance(FrameTime);
            Input.current = pending;
            pending = new Input.FrameInput();
            tapTarget = Input.current.tapTarget;
            tapPoint = Input.current.tapPoint;
            Input.BeginFrame();

            DestroyDue();
            StartPending();
            if (Time.timeScale > 0f)
            {
                // FixedUpdate runs exactly once per frame here whenever timeScale is above zero.
                // Unity runs it zero or more times per frame, once for each Time.fixedDeltaTime
                // step that fits in the elapsed scaled time.
                foreach (MonoBehaviour mb in LiveScripts()) if (mb.started && Runs(mb)) Call(mb, "FixedUpdate");
                Resume(c => c.waitKind == Coroutine.Fixed && c.waitFrame < Time.frameCount);
            }
            foreach (Behaviour b in LiveBehaviours())
            {
                if (!b.isActiveAndEnabled) continue;
                if (b is MonoBehaviour mb) { if (mb.started) Call(mb, "Update"); }
                else b.EngineUpdate();
            }
            // the click goes to the nearest Button at or above the tapped object
            for (Transform t = tapTarget && tapTarget.activeInHierarchy ? tapTarget.transform : null; t != null; t = t.parent)
            {
                var button = t.GetComponent<UI.Button>();
                if (button == null) continue;
                if (button.isActiveAndEnabled && button.interactable) Guard(() => button.onClick.Invoke());
                // The walk stops at the first Button found, even a disabled one, so a Button on a
                // parent is never reached. Unity's event system skips disabled handlers and goes
                // on to the parent. It also delivers clicks to any IPointerClickHandler, while
                // here only Button.onClick fires.
                break;
            }
            Resume(c => c.Ready());
            RunInvokes();
            foreach (MonoBehaviour mb in LiveScripts()) if (mb.started && Runs(mb)) Call(mb, "LateUpdate");
            Resume(c => c.waitKind == Coroutine.EndOfFrame);
            DestroyDue();
            SceneManager.ProcessQueue();
            Input.current = new Input.FrameInput();
            tapTarget = null;
        }

        static void DestroyDue()
        {
            foreach (var d in destroyQueue.ToArray())
                if (d.Value <= Time.time + 1e-4f) { destroyQueue.Remove(d); DestroyNow(d.Key, true); }
        }

        static bool Runs(Behaviour b) { return b.isActiveAndEnabled; }

        static IEnumerable<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject g in objects.ToArray())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour b && b.enabled && !b.destroyed) list.Add(b);
            return list;
        }

        static IEnumerable<MonoBehaviour> LiveScripts() { return LiveBehaviours().OfType<MonoBehaviour>(); }

        static void StartPending()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                var toStart = LiveScripts().Where(m => m.awoken && !m.started).ToList();
                if (toStart.Count == 0) return;
                foreach (MonoBehaviour mb in toStart)
                {
                    if (mb.started || !Runs(mb)) continue;
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
                }
            }
        }

        // --- life cycle -------------------------------------------------------------------------

        internal sealed class DeferScope : IDisposable
        {
            public void Dispose() { deferDepth--; }
        }

        // While a scene is built (or a copy is made) nothing gets Awake/OnEnable until it is complete.
        internal static IDisposable DeferActivation() { deferDepth++; return new DeferScope(); }

        internal static void ActivateIfActive(GameObject go)
        {
            if (go && go.activeInHierarchy) ActivateTree(go);
        }

        internal static void ActivateAllRoots()
        {
            foreach (GameObject g in objects.ToArray())
                if (g.transform.parent == null && g.activeInHierarchy) ActivateTree(g);
        }

        internal static void ActivateTree(GameObject go)
        {
            if (deferDepth > 0) return;
            foreach (Component c in go.components.ToArray()) ActivateComponent(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) ActivateTree(child.gameObject);
        }

        internal static void ActivateComponent(Component c)
        {
            if (deferDepth > 0 || !(c is MonoBehaviour mb) || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                routines.RemoveAll(r => r.owner == mb && r.Stop());
                if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) DeactivateTree(child.gameObject);
        }

        internal static void EnableChanged(MonoBehaviour mb)
        {
            if (mb.enabled) ActivateComponent(mb);
            else if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
        }

        internal static bool IsPrefabRoot(GameObject go)
        {
            foreach (GameObject p in Prefabs.Values) if (ReferenceEquals(p, go)) return true;
            return false;
        }

        // --- destruction ------------------------------------------------------------------------

        internal static void QueueDestroy(Object obj, float time)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static void DestroyNow(Object o, bool callbacks)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                if (callbacks && go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go, callbacks);
                go.transform.SetParentRaw(null);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component c)
            {
                DestroyComponent(c, callbacks);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject go, bool callbacks)
        {
            foreach (Component c in go.components.ToArray()) DestroyComponent(c, callbacks);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject, callbacks);
            objects.Remove(go);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c, bool callbacks)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (callbacks && mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                if (callbacks && mb.awoken) Call(mb, "OnDestroy");
                routines.RemoveAll(r => r.owner == mb && r.Stop());
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
        }

        // Live objects of a type (components and GameObjects), as an array of that type.
        internal static Object[] FindAll(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (GameObject g in objects)
            {
                // With includeInactive, inactive scene objects are found, but everything under a
                // registered prefab is left out. Unity's Resources.FindObjectsOfTypeAll also
                // returns loaded assets such as prefabs. Without includeInactive, only objects
                // active in the hierarchy count, as in Object.FindObjectsOfType.
                if (g.destroyed || (includeInactive ? IsPrefabRoot(g.transform.root.gameObject) : !g.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(g)) found.Add(g);
                foreach (Component c in g.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }

        // --- messages ---------------------------------------------------------------------------

        // The script's own method of that name (private ones and those of base classes included).
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (methodCache.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount && !x.IsGenericMethodDefinition);
            methodCache[key] = m;
            return m;
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return null;
            object result = null;
            Guard(() => result = m.Invoke(mb, null));
            return result;
        }

        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1);
            object[] args = null;
            if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value))) args = new[] { value };
            else m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            object result = null;
            Guard(() => result = m.Invoke(mb, args));
            if (result is IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            return true;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        // --- coroutines and Invoke --------------------------------------------------------------

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            routines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            routines.RemoveAll(c => c.owner == owner && which(c) && c.Stop());
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done || !ready(c)) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.Stop(); routines.Remove(c); continue; }
                c.Advance();
            }
        }

        internal sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + delay });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.time > Time.time + 1e-4f) continue;
                if (!i.owner) { invokes.Remove(i); continue; }
                invokes.Remove(i);
                if (FindMethod(i.owner.GetType(), i.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, i.method);
            }
        }
    }
}
