// Stand-in for UnityEngine.Resources and ScriptableObject: assets read from Resources/<path>.json (or .txt for a TextAsset) beside the program, one object per path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Messages.Invoke(so, "Awake", null);
            Messages.Invoke(so, "OnEnable", null);
            return so;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        /// <summary>One object per asset path, as the engine keeps it; an asset file names its class in "m_Script".</summary>
        public static Object Load(string path, Type type)
        {
            if (!Loaded.TryGetValue(path, out var asset)) asset = Read(path, type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        static Object Read(string path, Type type)
        {
            var file = Path.Combine(Root, path);
            if ((type == typeof(TextAsset) || type == typeof(Object)) && File.Exists(file + ".txt"))
                return Loaded[path] = new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) };
            // Only ScriptableObject types and TextAsset are read from .json here; any other type,
            // such as a texture or a prefab, gives null, though Unity would load such an asset.
            if (!File.Exists(file + ".json") || !typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(TextAsset)) return null;
            var json = File.ReadAllText(file + ".json");
            if (type == typeof(TextAsset)) return Loaded[path] = new TextAsset(json) { name = Path.GetFileName(path) };
            var script = (JsonNode.Parse(json) as JsonObject)?["m_Script"]?.GetValue<string>();
            if (script != null) type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).FirstOrDefault(t => t != null && type.IsAssignableFrom(t));
            if (type == null || type.IsAbstract) return null;
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            Loaded[path] = asset;
            JsonUtility.FromJsonOverwrite(json, asset);
            Messages.Invoke(asset, "Awake", null);
            Messages.Invoke(asset, "OnEnable", null);
            return asset;
        }

        internal static void Reset() { Loaded.Clear(); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).Where(a => a != null).ToArray();
        }

        /// <summary>A built-in asset of the engine (a font, a mesh): a blank placeholder of that name.</summary>
        public static Object GetBuiltinResource(Type type, string path)
        {
            // A new empty object is made on every call, so two calls give two objects; Unity
            // returns its one built-in asset.
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = path;
            return asset;
        }
    }
}
