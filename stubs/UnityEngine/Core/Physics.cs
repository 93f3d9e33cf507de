// Stands in for the engine's Physics queries, Ray, RaycastHit, Collider,
// LayerMask and Camera. No physics world runs here: a raycast hits what the host points at. While the frame
// has a tapped target (EngineHost.Tap), any Physics.Raycast/RaycastAll hits that target when its layer is in
// the mask (default: every layer but "Ignore Raycast"), its hit point is within the distance from the ray's
// origin and it has no collider or an enabled one (hit.collider is then null or that collider); UI objects
// (with a RectTransform) are not hit, as UI has no colliders. Collider.Raycast hits when its object is the
// target. Otherwise nothing is hit.
// Camera projects with a plain pinhole model over the 1920x1080 screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; internal set; }
        internal Transform hitTransform;
        public Transform transform { get { return hitTransform; } }
    }

    public class Collider : Behaviour
    {
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            GameObject target = EngineHost.PointerTarget;
            if (target == null || target != gameObject || !enabled) return false;
            return Physics.HitTarget(ray.origin, maxDistance, Physics.AllLayers, out hitInfo);
        }
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        internal static bool HitTarget(Vector3 origin, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            GameObject target = EngineHost.PointerTarget;
            if (target == null || !target.activeInHierarchy || target.transform is RectTransform || (layerMask & (1 << target.layer)) == 0) return false;
            Collider[] colliders = target.GetComponents<Collider>();
            if (colliders.Length > 0 && !colliders.Any(c => c.enabled)) return false;
            Vector3 point = EngineHost.PointerHitPoint;
            if ((point - origin).magnitude > maxDistance) return false;
            hit = new RaycastHit
            {
                point = point,
                collider = colliders.FirstOrDefault(c => c.enabled),
                hitTransform = target.transform
            };
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            return HitTarget(origin, maxDistance, layerMask, out _);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return HitTarget(ray.origin, maxDistance, layerMask, out hitInfo);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return HitTarget(origin, maxDistance, layerMask, out RaycastHit hit) ? new[] { hit } : new RaycastHit[0];
        }
    }

    // Layer names come from ProjectSettings/layers.txt (line i = layer i).
    public struct LayerMask
    {
        int mask;

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask m) { return m.mask; }

        public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }

        static string[] names;

        static string[] Names
        {
            get
            {
                if (names == null)
                {
                    string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "layers.txt");
                    names = File.Exists(path)
                        ? File.ReadAllLines(path).Select(l => l.Trim()).ToArray()
                        : new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
                }
                return names;
            }
        }

        public static int NameToLayer(string layerName) { return Array.IndexOf(Names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (GameObject g in EngineHost.objects)
                    if (g.tag == "MainCamera" && g.activeInHierarchy)
                        foreach (Component c in g.components)
                            if (c is Camera cam && cam.enabled && !cam.destroyed) return cam;
                return null;
            }
        }

        float aspect { get { return Screen.width * rect.width / Mathf.Max(1f, Screen.height * rect.height); } }

        int pixelWidth { get { return (int)(Screen.width * rect.width); } }
        int pixelHeight { get { return (int)(Screen.height * rect.height); } }

        float HalfHeight(float z) { return z * (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0); }

        // Camera-space point (x right, y up, z forward) of a screen point at depth z.
        Vector3 ScreenToLocal(Vector3 p, float z)
        {
            float nx = (p.x - Screen.width * rect.x) / Mathf.Max(1f, pixelWidth) * 2f - 1f;
            float ny = (p.y - Screen.height * rect.y) / Mathf.Max(1f, pixelHeight) * 2f - 1f;
            float h = HalfHeight(z);
            return new Vector3(nx * h * aspect, ny * h, z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 local = ScreenToLocal(pos, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 ScreenToWorldPoint(Vector3 pos)
        {
            Vector3 local = ScreenToLocal(pos, pos.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float h = HalfHeight(local.z);
            if (Mathf.Abs(h) < 1e-6f) h = 1e-6f;
            float nx = local.x / (h * aspect), ny = local.y / h;
            return new Vector3(Screen.width * rect.x + (nx + 1f) * 0.5f * pixelWidth,
                Screen.height * rect.y + (ny + 1f) * 0.5f * pixelHeight, local.z);
        }
    }
}
