// Stands in for the engine's Transform and RectTransform: the parent/children hierarchy with sibling order,
// Find by path, local and world position/rotation/scale (world = parent's point transform of the local
// values), LookAt, Rotate and the point/direction transforms. RectTransform keeps its
// anchoredPosition in localPosition.x/y and reports a rect of sizeDelta around its centre.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only World is defined. Unity's Space also has Self (1), the default for Rotate, which turns
    /// about local axes; Rotate here always turns in world space, whatever relativeTo holds.
    /// </summary>
    public enum Space { World = 0 }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform parentField;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Vector3 localPos = Vector3.zero;
        [NonSerialized] Quaternion localRot = Quaternion.identity;
        [NonSerialized] Vector3 localScl = Vector3.one;

        internal void CopyLocal(Transform src) { localPos = src.localPos; localRot = src.localRot; localScl = src.localScl; }

        // A RectTransform added to the object replaces its Transform and takes over its place.
        internal void TakeOver(Transform old)
        {
            CopyLocal(old);
            parentField = old.parentField;
            if (parentField != null) parentField.children[parentField.children.IndexOf(old)] = this;
            foreach (Transform c in old.children) { c.parentField = this; children.Add(c); }
            old.children.Clear();
            old.destroyed = true;
        }

        // --- hierarchy --------------------------------------------------------------------------

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }

        public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentField) return;
            Vector3 pos = position, scl = lossyScale;
            Quaternion rot = rotation;
            bool before = gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parentField != null ? parentField.lossyScale : Vector3.one;
                localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
            }
            bool after = gameObject.activeInHierarchy;
            if (before != after)
            {
                if (after) EngineHost.ActivateTree(gameObject);
                else EngineHost.DeactivateTree(gameObject);
            }
        }

        internal void SetParentRaw(Transform p)
        {
            if (parentField != null) parentField.children.Remove(this);
            parentField = (object)p == null || p.destroyed ? null : p;
            if (parentField != null) parentField.children.Add(this);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part == "") continue;
                if (part == "..") { t = t.parentField; if (t == null) return null; continue; }
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex() { return parentField != null ? parentField.children.IndexOf(this) : RootSiblings().IndexOf(this); }

        List<Transform> RootSiblings()
        {
            var list = new List<Transform>();
            foreach (GameObject g in EngineHost.objects)
                if (g.transform.parentField == null && g.sceneRecord == gameObject.sceneRecord) list.Add(g.transform);
            return list;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // --- local values -----------------------------------------------------------------------

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }

        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        // --- world values -----------------------------------------------------------------------

        public Vector3 position
        {
            get { return parentField != null ? parentField.TransformPoint(localPos) : localPos; }
            set { localPos = parentField != null ? parentField.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return parentField != null ? parentField.rotation * localRot : localRot; }
            set { localRot = parentField != null ? Quaternion.Inverse(parentField.rotation) * value : value; }
        }

        public Vector3 lossyScale
        {
            get { return parentField != null ? Vector3.Scale(parentField.lossyScale, localScl) : localScl; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
            return parentField != null ? parentField.TransformPoint(v) : v;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentField != null ? parentField.InverseTransformPoint(p) : p;
            v = Quaternion.Inverse(localRot) * (v - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        // --- movement ---------------------------------------------------------------------------

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        // Only world-space turns are asked for.
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            // In Unity, anchoredPosition is measured from the anchor reference point and equals
            // localPosition x/y only when the anchors sit at the parent's pivot. Here the two are
            // always the same.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// rect ignores anchors and pivot: it is always sizeDelta wide and high, centred on the
        /// origin. In Unity its size also grows with the anchor spread over the parent's rect, and
        /// its x/y are minus the pivot times the size. So the two match only for point anchors and
        /// the default pivot (0.5, 0.5). Example: sizeDelta (200, 50) gives x -100, y -25, width
        /// 200, height 50.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); } }
    }
}
