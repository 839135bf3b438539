// Stand-in for the engine's calls by name: finds Awake, Start, Update and SendMessage targets by reflection, private ones too.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> Cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (Cache.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            return Cache[(type, name)] = found;
        }

        internal static object Invoke(object c, string name, object value)
        {
            var m = Find(c.GetType(), name);
            if (m == null) return null;
            var args = m.GetParameters().Length == 1 ? new[] { value } : null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Call(Component c, string name)
        {
            var m = Find(c.GetType(), name);
            // A message method that takes a parameter is skipped silently here, where Unity logs a
            // script error saying it cannot take parameters.
            if (m == null || m.GetParameters().Length != 0) return;
            object result;
            try { result = m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) EngineLoop.Start(mb, routine);
        }

        internal static bool Send(Component c, string name, object value)
        {
            if (Find(c.GetType(), name) == null) return false;
            Invoke(c, name, value);
            return true;
        }
    }
}
