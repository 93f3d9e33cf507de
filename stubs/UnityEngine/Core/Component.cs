// Stands in for the engine's Component, Behaviour and MonoBehaviour: the component's object and transform,
// the GetComponent family, enabled state, coroutines, Invoke and print.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectField;

        public GameObject gameObject { get { return gameObjectField; } internal set { gameObjectField = value; } }

        public Transform transform { get { return gameObjectField.transform; } }

        public string tag { get { return gameObjectField.tag; } set { gameObjectField.tag = value; } }

        internal override string GetName() { return gameObjectField.name; }
        internal override void SetName(string value) { gameObjectField.name = value; }

        /// <summary>
        /// In this stub a tag that is not defined just compares unequal and gives false, unlike
        /// Unity, which also logs an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string tag) { return gameObjectField.tag == tag; }

        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { gameObjectField.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObjectField.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb && !destroyed && gameObject.activeInHierarchy) EngineHost.EnableChanged(mb);
            }
        }

        public bool isActiveAndEnabled { get { return enabledField && !destroyed && gameObject.activeInHierarchy; } }

        // Called by the frame loop once per frame (after the scripts' Update) for every enabled Behaviour on an
        // active object; engine components that do work over time override it.
        internal virtual void EngineUpdate() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnableCalled;

        public static void print(object message) { Debug.Log(message); }

        // --- coroutines -------------------------------------------------------------------------

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = EngineHost.FindMethod(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return EngineHost.StartRoutine(this, (IEnumerator)m.Invoke(this, null));
        }


        public void StopCoroutine(Coroutine routine) { EngineHost.StopRoutines(this, c => c == routine); }


        public void StopAllCoroutines() { EngineHost.StopRoutines(this, c => true); }

        // --- Invoke -----------------------------------------------------------------------------

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }


    }
}
