// Stand-in for UnityEngine.Object: names, destroy (at the end of the frame), instantiate and find.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        string _name;
        internal bool _destroyed;

        /// <summary>
        /// On a destroyed object the name can still be read and set here, where Unity throws a
        /// MissingReferenceException.
        /// </summary>
        public virtual string name { get { return _name; } set { _name = value; } }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return _id; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.DestroyNow();
            else obj._destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            if (type == typeof(GameObject)) return GameObject.All.Where(g => g.activeInHierarchy).ToArray();
            return GameObject.All.Where(g => g.activeInHierarchy)
                .SelectMany(g => g._components)
                .Where(c => !c._destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled))
                .ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var clone = Instantiate(original);
            var t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null) t.SetParent(parent, worldPositionStays);
            return clone;
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return go.Clone();
            if (original is Component c)
            {
                var copy = c.gameObject.Clone();
                int index = c.gameObject._components.IndexOf(c);
                return copy._components[index];
            }
            var clone = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, clone, null);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        /// <summary>
        /// Every instance field is copied here, private and NonSerialized ones included. Objects
        /// that are not arrays, Lists or Serializable classes are shared by reference. Unity's
        /// Instantiate copies only serialized fields and leaves the rest as a newly constructed
        /// instance has them.
        /// </summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> remap)
        {
            for (var type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType.Namespace == "UnityEngine" && (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(Transform))) continue;
                    var value = f.GetValue(from);
                    f.SetValue(to, Remap(value, remap));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> remap)
        {
            if (value == null) return null;
            if (value is Object o) return remap != null && remap.TryGetValue(o, out var mapped) ? mapped : value;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), remap), i);
                return copy;
            }
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var item in (System.Collections.IList)value) list.Add(Remap(item, remap));
                return list;
            }
            if (type.IsClass && type != typeof(string) && Attribute.IsDefined(type, typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(type);
                CopyFields(value, copy, remap);
                return copy;
            }
            return value;
        }
    }
}
