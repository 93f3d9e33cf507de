// Stands in for the engine's Resources and TextAsset. Load finds, in this order: a prefab the host registered
// in EngineHost.Prefabs under that path; a text file Resources/<path>.json or .txt in the output folder (as a
// TextAsset); for other asset types (sprites, textures, clips, materials...) a blank placeholder named after
// the last path segment, the same instance for the same path. Otherwise null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset(string text) { content = text; }

        public string text { get { return content; } }

        public override string ToString() { return content; }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        internal static void ClearCache() { cache.Clear(); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (EngineHost.Prefabs.TryGetValue(path, out GameObject prefab) && prefab)
            {
                if (type.IsAssignableFrom(typeof(GameObject))) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            }
            if (cache.TryGetValue((path, type), out Object cached) && cached) return cached;
            Object result = null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = new[] { ".json", ".txt" }
                    .Select(ext => Path.Combine(AppContext.BaseDirectory, "Resources", path + ext))
                    .FirstOrDefault(File.Exists);
                if (file != null) result = new TextAsset(File.ReadAllText(file));
            }
            if (result == null && type != typeof(Object) && !type.IsAbstract && typeof(Object).IsAssignableFrom(type)
                && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && type != typeof(TextAsset)
                && type.GetConstructor(Type.EmptyTypes) != null)
                result = (Object)Activator.CreateInstance(type);
            if (result == null) return null;
            result.name = path.Substring(path.LastIndexOf('/') + 1);
            cache[(path, type)] = result;
            return result;
        }

        // Every live object of the type, inactive ones included (registered prefabs are not in a scene).
        public static Object[] FindObjectsOfTypeAll(Type type) { return EngineHost.FindAll(type, true); }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])FindObjectsOfTypeAll(typeof(T)); }
    }
}
