// Stands in for the engine's JsonUtility, built on Newtonsoft.Json's JToken. What is written: public and
// [SerializeField] fields (not [NonSerialized], no properties, no delegates) of [Serializable] classes and
// structs, arrays and List<T>, enums as ints. As the engine does, a null string is written as "", a null array
// or list as [], a null nested class as its default values; reading creates objects without running their
// constructors' code (a parameterless constructor is used when there is one) and leaves missing fields as they
// are. FromJson of a null or empty string gives null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            JToken t = Write(obj, obj.GetType(), 0);
            return t.ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // This creates an instance of any type, MonoBehaviour and ScriptableObject included.
            // Unity's FromJson throws an ArgumentException for those types and only fills existing
            // ones through FromJsonOverwrite.
            object target = Object.CreateInstance(type);
            // Malformed JSON, or JSON whose top level is not an object, makes JObject.Parse throw
            // Newtonsoft's JsonReaderException. Unity reports a JSON parse error as an
            // ArgumentException, so code that catches ArgumentException will not catch it here.
            Populate(JObject.Parse(json), target, 0);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) Populate(JObject.Parse(json), objectToOverwrite, 0);
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            return Object.SerializedFields(t, typeof(Object)).Where(f => Serializable(f.FieldType));
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

        static bool Serializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray || IsList(t)) { Type e = ElementType(t); return !e.IsArray && !IsList(e) && Serializable(e); }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine")
                || (!t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType);
        }

        static JToken Write(object value, Type type, int depth)
        {
            if (type == typeof(string)) return new JValue((string)value ?? "");
            if (type.IsEnum) return new JValue(Convert.ToInt64(value));
            if (type.IsPrimitive) return new JValue(value);
            if (typeof(Object).IsAssignableFrom(type))
                return new JObject { ["instanceID"] = value is Object o && o ? o.GetInstanceID() : 0 };
            if (type.IsArray || IsList(type))
            {
                var a = new JArray();
                if (value != null && depth < MaxDepth)
                    foreach (object e in (IEnumerable)value) a.Add(Write(e, ElementType(type), depth + 1));
                return a;
            }
            var obj = new JObject();
            if (depth >= MaxDepth) return obj;
            foreach (FieldInfo f in Fields(type))
                obj[f.Name] = Write(value != null ? f.GetValue(value) : Default(f.FieldType), f.FieldType, depth + 1);
            return obj;
        }

        static object Default(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

        static void Populate(JObject json, object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                JToken t = json[f.Name];
                if (t == null) continue;
                object v = Read(t, f.FieldType, f.GetValue(target), depth + 1);
                f.SetValue(target, v);
            }
        }

        static object Read(JToken t, Type type, object existing, int depth)
        {
            if (type == typeof(string)) return t.Type == JTokenType.Null ? null : (string)t;
            if (type.IsEnum) return Enum.ToObject(type, t.Type == JTokenType.String ? Enum.Parse(type, (string)t) : t.ToObject<long>());
            if (type.IsPrimitive) return t.Type == JTokenType.Null ? Default(type) : t.ToObject(type);
            if (typeof(Object).IsAssignableFrom(type)) return existing;
            if (type.IsArray || IsList(type))
            {
                Type et = ElementType(type);
                var items = t is JArray arr ? arr.Select(e => Read(e, et, null, depth + 1)).ToList() : new List<object>();
                if (type.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object e in items) list.Add(e);
                return list;
            }
            if (!(t is JObject o)) return existing;
            object target = existing ?? Object.CreateInstance(type);
            if (depth < MaxDepth) Populate(o, target, depth);
            return target;
        }
    }
}
