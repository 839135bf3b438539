// Stand-in for UnityEngine.JsonUtility: public and [SerializeField] fields, handed on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return Write(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // Unity's FromJson rejects types derived from UnityEngine.Object, such as
            // MonoBehaviour or ScriptableObject, while this stub builds a ScriptableObject and
            // hands any other type to Activator.
            var obj = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (JsonNode.Parse(json) is JsonObject node) Fill(node, objectToOverwrite);
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new Stack<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType) chain.Push(t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), true) && !f.IsInitOnly)
                        yield return f;
        }

        static JsonNode Write(object value, Type type)
        {
            if (value == null) return null;
            if (value is string s) return JsonValue.Create(s);
            if (value is bool b) return JsonValue.Create(b);
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt64(value));
            if (type.IsPrimitive || value is decimal) return JsonValue.Create(Convert.ToDouble(value));
            // Unity writes an instance ID for an engine object reference; this stub writes null.
            if (value is Object) return null;
            if (value is IList list)
            {
                var array = new JsonArray();
                var element = ElementType(type);
                foreach (var item in list) array.Add(Write(item, element));
                return array;
            }
            var obj = new JsonObject();
            foreach (var f in Fields(type)) obj[f.Name] = Write(f.GetValue(value), f.FieldType);
            return obj;
        }

        static Type ElementType(Type type) { return type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0]; }

        static void Fill(JsonObject node, object target)
        {
            foreach (var f in Fields(target.GetType()))
            {
                if (!node.TryGetPropertyValue(f.Name, out var value)) continue;
                if (typeof(Object).IsAssignableFrom(f.FieldType)) { if (Reference(value, f.FieldType) is Object art) f.SetValue(target, art); continue; }
                f.SetValue(target, Read(value, f.FieldType, f.GetValue(target)));
            }
        }

        static object Read(JsonNode node, Type type, object existing)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return node.GetValue<string>();
            if (type == typeof(bool)) return node.GetValue<bool>();
            if (type.IsEnum) return Enum.ToObject(type, (long)node.GetValue<double>());
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(node.GetValue<double>(), type);
            if (typeof(Object).IsAssignableFrom(type)) return Reference(node, type);
            if (node is JsonArray array)
            {
                var element = ElementType(type);
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var item in array) list.Add(Read(item, element, null));
                if (!type.IsArray) return list;
                var result = Array.CreateInstance(element, list.Count);
                list.CopyTo(result, 0);
                return result;
            }
            var target = existing ?? Activator.CreateInstance(type, true);
            Fill((JsonObject)node, target);
            return target;
        }

        /// <summary>
        /// An asset that a field names by its path under Resources is that asset's one object; art that it names
        /// by a string (a clip, a sprite) is a blank placeholder of that name.
        /// </summary>
        static Object Reference(JsonNode node, Type type)
        {
            // Unity reads such references by instance ID; this stub takes a string name or
            // Resources path instead.
            if (!(node is JsonValue value) || !value.TryGetValue(out string name)) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return Resources.Load(name, type);
            if (type.GetConstructor(Type.EmptyTypes) == null) return null;
            var art = (Object)Activator.CreateInstance(type);
            art.name = name;
            return art;
        }
    }
}
